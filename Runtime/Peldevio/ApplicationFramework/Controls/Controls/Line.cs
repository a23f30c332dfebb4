/*
 * Draws a straight line between two endpoints as a shape control and tests whether a point lies on
 * it. The endpoint setters keep the inherited m_Rectangle as the line's bounding box padded for
 * the stroke, then invalidate the union of the old and new box so both positions get repainted.
 * Left, Top, Width and Height are computed from the endpoints and ignore assignment, so the
 * endpoints are the only way to move or resize the line. Painting uses a filled rectangle for
 * vertical or horizontal lines and a pen line otherwise, and hit testing runs the base test before
 * measuring distance to the line.
 */
using System;
using System.Drawing;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Resco.Controls.AdvancedList;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [ScriptAdapter(typeof(LineCFAdapter))]
    public class Line : ShapeCF
	{
		#region Variables

        /// <summary>
        /// Endpoint coordinates; every other geometry value here is derived from these four.
        /// </summary>
        private int pX1;
        private int pY1;
        private int pX2;
        private int pY2;

		#endregion

		#region Constructors

        public Line()
            : base()
		{   
		}

		#endregion

		#region Public Properties

        [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public int X1
        {
            get { return pX1; }
            set
            {
                pX1 = value;
                // Rectangle is a struct, so rc keeps the old box for the union below.
                Rectangle rc = m_Rectangle;
                // An X endpoint only changes the horizontal extent, so Y and Height are left
                // alone; with StrokeThickness 5 the box starts 2 left of Left and is Width + 5
                // wide.
                m_Rectangle.X = Left - MaxHalfStrokeThickness;
                m_Rectangle.Width = Width + MaxStrokeThickness;
                InvalidateRect(Rectangle.Union(rc, m_Rectangle));
            }
        }

        [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public int Y1
        {
            get { return pY1; }
            set
            {
                pY1 = value;
                Rectangle rc = m_Rectangle;
                // Same padding as the X setters, applied to the vertical extent only.
                m_Rectangle.Y = Top - MaxHalfStrokeThickness;
                m_Rectangle.Height = Height + MaxStrokeThickness;
                InvalidateRect(Rectangle.Union(rc, m_Rectangle));
            }
        }

        [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public int X2
        {
            get { return pX2; }
            set
            {
                pX2 = value;
                Rectangle rc = m_Rectangle;
                m_Rectangle.X = Left - MaxHalfStrokeThickness;
                m_Rectangle.Width = Width + MaxStrokeThickness;
                InvalidateRect(Rectangle.Union(rc, m_Rectangle));
            }
        }

        [PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public int Y2
        {
            get { return pY2; }
            set
            {
                pY2 = value;
                Rectangle rc = m_Rectangle;
                m_Rectangle.Y = Top - MaxHalfStrokeThickness;
                m_Rectangle.Height = Height + MaxStrokeThickness;
                InvalidateRect(Rectangle.Union(rc, m_Rectangle));
            }
        }

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public override int Left
		{
            // Setters on these four are empty, so a designer or base-class assignment cannot move
            // the line.
            get { return Math.Min(pX1, pX2); }
            set { }
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override int Top 
        {
            get { return Math.Min(pY1, pY2); }
            set { }
        }

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override int Width 
        {
            get { return Math.Abs(pX2 - pX1); }
            set { }
        }

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override int Height 
        {
            get { return Math.Abs(pY2 - pY1); }
            set { }
        }

		private int MaxHalfStrokeThickness
		{
			// At least 1 pixel: thickness 1 gives 1 (not 0), thickness 5 gives 2.
			get { return Math.Max(StrokeThickness/2, 1); }
		}

        private int MaxStrokeThickness
        {
            // At least 2, so thin lines still get a one-pixel margin on each side.
            get { return Math.Max(StrokeThickness, 2); }
        }

		public override void OnPaint( OffscreenGraphics g )
		{
            if (!Visible)
            {
                return;
            }
            base.OnPaint(g);
            // A zero-length line (both endpoints equal) also takes this branch and fills a
            // zero-height rectangle.
            if (pX1 == pX2)
            {
                PaintVertical(g);
                return;
            }
            if( pY1 == pY2)
            {
                PaintHorizontal(g);
                return;
            }

            g.DrawLine(g.CreateColorPen(Stroke_, StrokeThickness), pX1, pY1, pX2, pY2);
		}

        /// <summary>
        /// A line has no interior, so Fill always reads null and assignments are dropped.
        /// </summary>
        public override BrushCF Fill
        {
            get { return null; }
            set { }
        }

        private void PaintHorizontal( OffscreenGraphics g )
        {
            int x = Math.Min(pX1, pX2);
            // Centres the band on the line: pY1 = 10 with thickness 4 gives rows 8 to 11.
            int y = pY1 - StrokeThickness / 2;
            g.FillRectangle(g.CreateSolidBrush(Stroke_), x, y, Width, StrokeThickness, null);
        }

        private void PaintVertical(OffscreenGraphics g)
        {
            int x = pX1 - StrokeThickness / 2;
            int y = Math.Min(pY1, pY2);
            g.FillRectangle(g.CreateSolidBrush(Stroke_), x, y, StrokeThickness, Height, null);
        }

        public override bool HitTest(Point point)
		{
            // The cheap base test, presumably against the padded box, runs first; only then is the
            // exact distance computed.
            if (!base.HitTest(point))
			{
				return false;
			}
            return HitIsOnLine(point.X, point.Y);
		}

        public override bool HitTestIgnoreEnabled(int x, int y)
        {
            if (!base.HitTestIgnoreEnabled(x, y))
            {
                return false;
            }
            return HitIsOnLine(x, y);
        }

        private bool HitIsOnLine(int x, int y)
        {
            // The tolerance matches the bounding-box padding, so thin lines stay clickable within
            // one pixel.
            return DistanceToLine(x, y) <= MaxHalfStrokeThickness;
        }

        private int DistanceToLine(int x, int y)
        {
            // The pick point and the second endpoint are both offset by the negated first
            // endpoint, putting the line's start at the origin.
            PointD sP1 = new PointD(-X1, -Y1);
            PointD sP2 = new PointD(X2, Y2);
            sP2.Offset(sP1);
            PointD sPick = new PointD(x, y);
            sPick.Offset(sP1);

            PointD sLineVector = new PointD();
            // sT is the projection factor onto the infinite line through both endpoints, not
            // clamped to the segment. For (0,0)-(4,4) and pick (4,0): sT = 16/32 = 0.5, the foot
            // is (2,2) and the distance is about 2.83.
            double sT = DotProduct(sPick, sP2) / DotProduct(sP2, sP2);
            sLineVector.X = sP2.X * sT;
            sLineVector.Y = sP2.Y * sT;
            PointD sVectorToLine = Subtract(sPick, sLineVector);
            // The cast truncates, so 2.83 becomes 2; with the 1-pixel tolerance that pick still
            // misses.
            return (int)Length(sVectorToLine);
        }

        private double DotProduct(PointD first, PointD second)
        {
            return first.X * second.X + first.Y * second.Y;
        }

        private PointD Subtract(PointD first, PointD second)
        {
            return new PointD(first.X - second.X, first.Y - second.Y);
        }

        private double Length(PointD vector)
        {
            return Math.Sqrt(Math.Pow(vector.X, 2d) + Math.Pow(vector.Y, 2d));
        }
		#endregion
	}
}
