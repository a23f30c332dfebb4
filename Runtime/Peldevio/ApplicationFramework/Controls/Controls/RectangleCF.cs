/*
 * Draws a rectangle shape as an optional bevel, then a border, then a fill, and limits hit testing
 * to the stroke band. Setting a non-null BitmapEffect creates the BeveledBorders helper on demand.
 * Its bevel width then insets both the border and the fill. With no Fill, nothing is drawn beyond
 * the base paint. With a missing or empty Fill, the base hit test result is returned unchanged.
 */
using System;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Attributes;
using System.Drawing;
using Core.Component.Api.ComponentModel;
using System.Drawing.Drawing2D;
using Peldevio.ApplicationFramework.Interfaces;
using Resco.Controls.OutlookControls;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Controls.Script;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	public class RectangleCF : ShapeCF
    {
		private BeveledBorders m_Beveling;

		public BitmapEffectCF BitmapEffect
		{
			get { return m_Beveling == null ? null : m_Beveling.BitmapEffect; }
			// A null value never creates the helper. Once the helper exists it is kept, and
			// assigning null only clears its effect, so the getter returns null again.
			set
			{
				if (value != null)
				{
					if (m_Beveling == null)
					{
						m_Beveling = new BeveledBorders();
					}
				}

				if (m_Beveling != null)
					m_Beveling.BitmapEffect = value;
			}
		}

        public override void OnPaint(OffscreenGraphics offscreenGraphics)
        {
			if (!Visible)
				return;

			base.OnPaint(offscreenGraphics);

			if (Fill == null)
				return;

			DrawShapeCF( offscreenGraphics );
		}

		private void DrawShapeCF(OffscreenGraphics c)
		{
			// The steps run in this order: bevel, border, fill. Border and fill both use the bevel
			// width as an inset, which is 0 when there is no BitmapEffect.
			DrawRectangle(c);
			StrokeRectangle(c);
			DrawFill(c);
		}

		private void DrawRectangle( OffscreenGraphics c )
		{
			if (m_Beveling != null)
				m_Beveling.Draw( c, Rectangle, Fill.StartColor, Stroke_, StrokeThickness, null );
		}

		private void StrokeRectangle( OffscreenGraphics c )
		{
			c.DrawBorder( Rectangle, Stroke_, StrokeThickness, BitmapEffect != null ? BitmapEffect.BevelWidth : 0, null );
		}

		private void DrawFill(OffscreenGraphics c)
		{
			c.DrawFill(Rectangle, Fill, StrokeThickness, BitmapEffect != null ? BitmapEffect.BevelWidth : 0, null);
		}


	    public override bool HitTest (Point point)
		{
			return HitTestInside( point.X, point.Y, base.HitTest( point ) );
		}

		public override bool HitTestIgnoreEnabled( int x, int y )
		{
			return HitTestInside( x, y, base.HitTestIgnoreEnabled( x, y ) );
		}

		private bool HitTestInside( int x, int y, bool baseHitTest )
		{
			if (Fill == null || Fill.IsEmpty || baseHitTest == false)
				return baseHitTest;

			// Shrinks the bounds by StrokeThickness on every side. For example, bounds
			// (0,0,100,50) with thickness 2 give (2,2,96,46), so (1,10) is a hit and (50,25) is
			// not.
			Rectangle r = new Rectangle();
			Rectangle bounds = Rectangle;
			r.X = bounds.X + StrokeThickness;
			r.Width = bounds.Width - 2 * StrokeThickness;
			r.Y = bounds.Y + StrokeThickness;
			r.Height = bounds.Height - 2 * StrokeThickness;

			return r.Contains( new Point( x, y ) ) == false;
		}
    }
}
