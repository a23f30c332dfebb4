/*
 * Draws a small filled light-gray triangle over a GridViewColumnHeader, near its right edge and
 * vertically centered. The triangle's shape depends on the sort direction given at construction.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    internal class SortGlyphAdorner : Adorner
    {
        private readonly GridViewColumnHeader _columnHeader;
        private readonly ListSortDirection _direction;

        public SortGlyphAdorner(GridViewColumnHeader columnHeader, ListSortDirection direction)
            : base(columnHeader)
        {
            _columnHeader = columnHeader;
            _direction = direction;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen;
            base.OnRender(drawingContext);
            // The figure's segments are unstroked, so this pen draws no outline and only the fill
            // shows.
            pen = new Pen(Brushes.Gray, 0);
            drawingContext.DrawGeometry(Brushes.LightGray, pen, SortGlyphGeometry);
        }

        private Geometry SortGlyphGeometry
        {
            get
            {
                // Recomputed on each render from the header's current size. With width 100 and
                // height 20 this gives xCorner 94, x0 98, x1 101, yCorner 7, y0 14 and y1 7, so
                // the points are (94,14), (98,14) and (101,7), with the peak at the top.
                double xCorner = _columnHeader.ActualWidth - 6;
                double x0 = xCorner + 4;
                double x1 = xCorner + 7;
                
                double yCorner = (_columnHeader.ActualHeight)/2 - 3;
                double y0 = yCorner + 7;
                double y1 = yCorner;

                // Descending swaps the two heights, which gives (94,7), (98,7) and (101,14), with
                // the peak at the bottom.
                if (_direction == ListSortDirection.Descending)
                {
                    double yt = y0; y0 = y1; y1 = yt;
                }

                PathSegmentCollection lineSegments = new PathSegmentCollection();
                lineSegments.Add(new LineSegment(new Point(x0, y0), false));
                lineSegments.Add(new LineSegment(new Point(x1, y1), false));

                PathFigureCollection figures = new PathFigureCollection();
                // The figure is left open, but its fill still covers the area enclosed by its
                // three points.
                PathFigure figure = new PathFigure(new Point(xCorner, y0), lineSegments, false);
                figures.Add(figure);

                return new PathGeometry(figures);
            }
        }
    }
}
