/*
 * Aligns the top edge of a moved or resized rectangle with the top edge of another rectangle.
 * SetPosition stores that top in both Y1 and Y2 and leaves the horizontal extent to
 * SetHorizontalPosition. Moving then places the rectangle's top at Y1, and resizing from a top
 * corner changes the height so the top reaches Y1. The second constructor lets other line styles
 * reuse this geometry.
 */
using System;
using System.Windows;

using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
	public class TopSnapLine : SnapLine
	{
		#region Constructors
		public TopSnapLine()
			: base(SnapLineStyles.Top, SnapDirection.Vertical)
		{
		}
		public TopSnapLine(SnapLineStyles snapLineStyles)
			: base(snapLineStyles, SnapDirection.Vertical)
		{
		}
		#endregion

		#region SnapLine Members

		public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
		{
			return Math.Abs(desiredBoundingRectangle.Top - Y1);
		}
		public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
		{
			if (CanSnap(desiredBoundingRect))
			{
				snappingRect.Location = new Point(snappingRect.Left, Y1);
			}
		}
		protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			// Tops of 40 and 46 give a distance of 6.
			return Math.Abs(rectangleToSnapTo.Top - desiredBoundingRect.Top);
		}
		protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			Y1 = rectangleToSnapTo.Top;
			Y2 = rectangleToSnapTo.Top;
			SetHorizontalPosition(rectangleToSnapTo, desiredBoundingRect);
		}
		public override bool CanSnapToCorner(Corner corner)
		{
			// Only dragging a top corner moves the top edge, so bottom corners never snap here.
			return (corner == Corner.TopLeft || corner == Corner.TopRight);
		}
		protected override double GetDeltaHeight(Rect oldBoundingRectangle)
		{
			// The result is positive when the old top lies below Y1. An old top of 50 with Y1 at
			// 40 gives 10.
			return oldBoundingRectangle.Top - Y1;
		}
		public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
		{
			AdjustHeight(corner, oldBoundingRectangle, new Point(newBoundingRectangle.Left, Y1),
				ref newBoundingRectangle);
		}
		#endregion
	}
}
