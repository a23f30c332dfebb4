/*
 * Draws a snap grid for a given area onto a WPF DrawingContext, in a style chosen by Style. Size
 * holds the grid spacing in X and Y, and changing it rebuilds the dash pattern of the pen used by
 * the dashed style. The brush and both pens are static, so all instances share them and each new
 * instance replaces them. Draw picks the drawing routine from Style and draws nothing for any
 * other value.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class ScreenGrid
    {
        public ScreenGrid()
        {
            // Spacing starts from the shared default of 20 by 20.
            size = SnapGridSettings.DefaulteGridSize;
            toolTop = new SolidColorBrush(Colors.DarkBlue);
            iSmallGridPen = new Pen(toolTop, penWidth);
            iBigGridPen = new Pen(toolTop, penWidth);
            // Builds the dash pattern once here so that the dashed style works before Size is ever
            // assigned.
            DrawDashedLines();
        }

        public Point Size
        {
            get
            {
                return size;
            }
            set
            {
                // An equal value returns early, so the dash pattern is not rebuilt.
                if (size == value)
                {
                    return;
                }
                size = value;
                DrawDashedLines();
            }
        }

        public GridStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                if (this.style == value)
                {
                    return;
                }
                this.style = value;
            }
        }
        
        /// <summary>
        /// WPF dash lengths are multiples of the pen thickness, so the pattern is a dash of size.X
        /// / penWidth - 5 followed by a gap of 5. With spacing 20 and width 1, each period is 20
        /// units long: 15 drawn and 5 blank.
        /// </summary>
        private void DrawDashedLines()
        {
            DashStyle bigGridStyle = new DashStyle();
            bigGridStyle.Dashes.Add(size.X / penWidth - 5);
            bigGridStyle.Offset = penWidth;
            bigGridStyle.Dashes.Add(5);
            iBigGridPen.DashStyle = bigGridStyle;
        }

        /// <summary>
        /// The size parameter is the area to cover and hides the field, which the helpers reach as
        /// this.size for the spacing.
        /// </summary>
        public void Draw(Rect size, DrawingContext drawingContext)
        {
            switch (style)
            {
                case GridStyle.Lines:
                    DrawStyle1(size, drawingContext);
                    break;
                case GridStyle.Dots:
                    DrawStyle2(size, drawingContext);
                    break;
                default:
                    return;
            }
        }
        
        private void DrawHorizontalLinesDashed(Rect size, DrawingContext drawingContext)
        {
            double i = 0;
            // The loop runs j from 0 to ceil(Bottom / spacing) inclusive and skips lines past
            // Bottom. For example, with Bottom 50 and spacing 20, ceil(2.5) = 3 gives 0, 20, 40
            // and 60, and 60 is skipped. Lines always start at x = 0 rather than at Left.
            for (int j = 0; j <= Math.Ceiling(size.Bottom / this.size.Y); j++)
            {
                i = j * this.size.Y;
                if (i > size.Bottom)
                {
                    continue;
                }
                drawingContext.DrawLine(iSmallGridPen,
                    new Point(0, i),
                    new Point(size.Right, i));
            }
        }

        private void DrawVerticalLinesDashed(Rect size, DrawingContext drawingContext)
        {
            double i = 0;
            // This is the same loop on the X axis: a vertical line is drawn at each multiple of
            // the X spacing up to Right.
            for (int j = 0; j <= Math.Ceiling(size.Right / this.size.X); j++)
            {
                i = j * this.size.X;
                if (i > size.Right)
                {
                    continue;
                }
                drawingContext.DrawLine(iSmallGridPen,
                    new Point(i, 0),
                    new Point(i, size.Bottom));
            }
        }

        private void DrawStyle1(Rect size, DrawingContext drawingContext)
        {
            DrawHorizontalLinesDashed(size, drawingContext);
            DrawVerticalLinesDashed(size, drawingContext);
        }

        /// <summary>
        /// Only horizontal lines are drawn, with the dashed pen. There is no bounds check, so the
        /// last line can fall past Bottom, for example at 60 when Bottom is 50.
        /// </summary>
        private void DrawStyle2(Rect size, DrawingContext drawingContext)
        {
            double i = 0;
            for (int j = 0; j <= Math.Ceiling(size.Bottom / this.size.Y); j++)
            {
                i = j * this.size.Y;
                drawingContext.DrawLine(iBigGridPen,
                    new Point(0, i),
                    new Point(size.Right, i));
                continue;
            }
        }

        private Point size;
        private GridStyle style;
        /// <summary>
        /// These fields are static and shared by every ScreenGrid, and each constructor overwrites
        /// them.
        /// </summary>
        private static SolidColorBrush toolTop;
        private static Pen iSmallGridPen;
        private static Pen iBigGridPen;
        private static double penWidth = 1;
    }
}
