/*
 * Draws a polyline whose points are stored relative to the shape's own Left and Top. Assigning
 * Points resizes the shape to the largest coordinate plus stroke padding. Painting first converts
 * the points to absolute pixels. It then fills the enclosed area band by band through scanline
 * clip regions, and finally strokes the lines on top. Scale multiplies the stored points in place
 * before handing over to the base shape.
 */
using System;
using System.Drawing;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	[ScriptAdapter(typeof(PolylineCFAdapter))]
	public class PolylineCF : ShapeCF
	{
		private PointDList m_Points;

		public PointDList Points
		{
			get { return this.m_Points; }
			set
			{
				// Assigning the same list instance returns early, so changing the existing list's
				// contents does not resize the shape.
				if (this.m_Points == value)
					return;
				this.m_Points = value;
				// Only maximum X and Y are taken, starting from zero; for points (0,0), (40,10),
				// (20,30) and stroke 2, Width = ceil(40 + 4) = 44 and Height = ceil(30 + 4) = 34.
				double width = 0, height = 0;
				foreach (PointD PD in this.m_Points)
				{
					width = Math.Max(width, PD.X);
					height = Math.Max(height, PD.Y);
				}
				this.Width = (int)Math.Ceiling(width + 2 * this.StrokeThickness);
				this.Height = (int)Math.Ceiling(height + 2 * this.StrokeThickness);
			}
		}

		protected override void Invalidate()
		{
			// Thick strokes reach outside the bounds, so the dirty rectangle grows; with stroke 3
			// and bounds (10,2,50,20), X moves left by 3 but Y stays because 2 <= 3, giving
			// (7,2,56,26); stroke 1 only adds one pixel to width and height.
			int corr = this.StrokeThickness > 1 ? this.StrokeThickness : 0;
			int incdim = this.StrokeThickness > 1 ? 2 * this.StrokeThickness : 1;
			int incleft = m_Rectangle.X <= this.StrokeThickness ? 0 : corr;
			int inctop = m_Rectangle.Y <= this.StrokeThickness ? 0 : corr;
			System.Drawing.Rectangle reg = new System.Drawing.Rectangle(m_Rectangle.X - incleft, m_Rectangle.Y - inctop, m_Rectangle.Width + incdim, m_Rectangle.Height + incdim);
			this.InvalidateRect(reg);
		}

		/// <summary>
		/// Builds an even-odd scanline fill of the closed polygon within clipRect: for each pixel
		/// row it collects where edges cross the row, sorts those X values, and unions a
		/// one-pixel-high rectangle for every inside span.
		/// </summary>
		private Region getRegion(Rectangle clipRect, Point[] points)
		{
			int[] nodeX = new int[1024];
			int nodeCount = default;
			Region region = new Region();
			region.MakeEmpty();
			int polyCorners = points.Length;
			for (int pixelY = clipRect.Top; pixelY < clipRect.Bottom; pixelY++)
			{
				nodeCount = 0;
				// j trails i by one corner, starting at the last, so the edge from the last point
				// back to the first closes the polygon.
				int j = polyCorners - 1;
				for (int i = 0; i < polyCorners; j = i++)
				{
					// The half-open test (one end strictly above, the other at or below) counts a
					// vertex lying on the row once, not twice, keeping crossings paired.
					if (points[i].Y < pixelY && points[j].Y >= pixelY || points[j].Y < pixelY && points[i].Y >= pixelY)
						nodeX[nodeCount++] = (int)(points[i].X + (double)(pixelY - points[i].Y) / (points[j].Y - points[i].Y) * (points[j].X - points[i].X));
				}
				for (int i = 0; i < nodeCount - 1; i++)
				{
					// A gnome sort: after a swap, i steps back two so the loop's increment
					// rechecks the previous pair.
					if (nodeX[i] > nodeX[i + 1])
					{
						int swap = nodeX[i];
						nodeX[i] = nodeX[i + 1];
						nodeX[i + 1] = swap;
						if (i > 0)
							i -= 2;
					}
				}
				// Sorted crossings pair up as entry and exit; spans starting at or past the right
				// edge end the row, and spans ending left of the clip are skipped.
				for (int i = 0; i < nodeCount; i += 2)
				{
					if (nodeX[i] >= clipRect.Right)
						break;
					if (nodeX[i + 1] > clipRect.Left)
					{
						if (nodeX[i] < clipRect.Left)
							nodeX[i] = clipRect.Left;
						if (nodeX[i + 1] > clipRect.Right)
							nodeX[i + 1] = clipRect.Right;
						// The +1 makes the span include both end columns.
						region.Union(new Rectangle(nodeX[i], pixelY, nodeX[i + 1] - nodeX[i] + 1, 1));
					}
				}
			}
			return region;
		}

		public override void OnPaint(OffscreenGraphics offscreenGraphics)
		{
			if (this.Visible == false)
				return;
			// A single point or an empty list has no segment to draw.
			if (this.m_Points.Count <= 1)
				return;
			base.OnPaint(offscreenGraphics);
			this.DrawPolyline(offscreenGraphics);
		}

		private void DrawPolyline(OffscreenGraphics c)
		{
			Point point = default;
			Region oldClip = default;
			Region region = default;
			Point[] points = new Point[this.m_Points.Count];
			for (int i = 0; i < this.m_Points.Count; i++)
			{
				PointD pointD = this.m_Points[i];
				// Relative double coordinates are truncated and offset by the shape's position;
				// DrawLines and the fill regions need absolute integer pixels.
				point = new Point((int)this.Left + (int)pointD.X, (int)this.Top + (int)pointD.Y);
				points[i] = point;
			}
			if (this.Fill != null && this.Fill.StartColor != Color.Empty)
			{
				// The fill is cut into horizontal bands, 10 pixels high, or 5 for RightToLeft, and
				// each band gets its own clip region.
				int height = 10;
				if (this.Fill.FillDirection == FillDirection.RightToLeft)
					height = 5;
				for (int gradYsize = this.Rectangle.Top; gradYsize < (this.Rectangle.Top + this.Rectangle.Height); gradYsize += height)
				{
					Rectangle band = new Rectangle(this.Rectangle.Left, gradYsize, this.Rectangle.Width, height);
					region = getRegion(band, points);
					oldClip = c.CurrentGraphics.Clip;
					// RightToLeft paints a solid StartColor through a temporary clip that is
					// restored afterwards. Other directions hand the region to FillRectangle with
					// the whole shape's bounds, so the gradient spans the shape and not the band.
					if (this.Fill.FillDirection == FillDirection.RightToLeft)
					{
						c.CurrentGraphics.Clip = region;
						c.FillRectangle(c.CreateSolidBrush(this.Fill.StartColor), band, null);
						c.CurrentGraphics.Clip = oldClip;
					}
					else
						c.FillRectangle(this.Left, this.Top, this.Width, this.Height, this.Fill.StartColor, this.Fill.EndColor, this.Fill.FillDirection, region, null);
					region.Dispose();
				}
			}
			// Stroking after the fill keeps the line on top of the filled area.
			if (this.StrokeThickness > 0)
				c.DrawLines(c.CreateColorPen(this.Stroke_, this.StrokeThickness), points);
		}

		public override void Scale(System.Drawing.SizeF scaleFactor)
		{
			// Scaled coordinates are truncated to whole numbers: (15,7) with factors 1.5 wide and
			// 2 high becomes (22,14). Each point is written back by index, and the Points setter
			// is not involved, so Width and Height are not recomputed from the points here.
			for (int i = 0; i < this.m_Points.Count; i++)
			{
				PointD P = this.m_Points[i];
				P.Y = (int)(P.Y * scaleFactor.Height);
				P.X = (int)(P.X * scaleFactor.Width);
				this.m_Points[i] = P;
			}
			base.Scale(scaleFactor);
		}

		/// <summary>
		/// Top and Left are overridden only to attach the type converter; get and set pass straight
		/// through to the base.
		/// </summary>
		[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public override int Top
		{
			get { return base.Top; }
			set { base.Top = value; }
		}

		[PeldevioTypeConverter("Peldevio.ApplicationFramework.Common.TypeConverters.DoubleFloorConverter, CommonIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public override int Left
		{
			get { return base.Left; }
			set { base.Left = value; }
		}
	}
}
