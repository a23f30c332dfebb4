/*
 * Snap line that keeps a padding gap below a neighbouring rectangle, so a moved or resized
 * rectangle's top edge lands SnappingDistance under the neighbour's bottom.
 * VerticalPaddingSnapLine decides when a neighbour qualifies and then calls
 * UpdateVerticalPosition. Y1 holds the neighbour's bottom and Y2 holds the padded position.
 */
using System;
using System.Windows;

using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
	public class TopPaddingSnapLine : VerticalPaddingSnapLine
	{
		#region Constructors
		public TopPaddingSnapLine():base(SnapLineStyles.PaddingTop)
		{
		}
		#endregion

		#region SnapLine Members

		/// <summary>
		/// The distance is measured from Y1 rather than Y2. A rectangle sitting exactly at the
		/// padded position therefore reports SnappingDistance, which is the value GetVisibility
		/// treats as visible.
		/// </summary>
		public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
		{
			return Math.Abs(desiredBoundingRectangle.Top - Y1);
		}
		public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
		{
			if (CanSnap(desiredBoundingRect))
			{
				// The top moves to the padded position. With a neighbour bottom at 100 and a
				// SnappingDistance of 8, the top goes to 108.
				snappingRect.Location = new Point(snappingRect.Left, Y1 + SnappingDistance);
			}
		}
		protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			return Math.Abs(rectangleToSnapTo.Bottom - desiredBoundingRect.Top);
		}
		protected override bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			// Only neighbours whose bottom is at or above the rectangle's top qualify.
			return (rectangleToSnapTo.Bottom <= desiredBoundingRect.Top);
		}
		protected override void UpdateVerticalPosition(Rect rectangleToSnapTo)
		{
			double newY1 = rectangleToSnapTo.Bottom;
			// NaN means no position has been taken yet. After that, the smallest bottom wins:
			// bottoms of 120 then 90 leave Y1 at 90.
			if (double.IsNaN(Y1))
			{
				Y1 = newY1;
			}
			else
			{
				Y1 = Math.Min(Y1, newY1);
			}
			Y2 = Y1 + SnappingDistance;
		}
		public override bool CanSnapToCorner(Corner corner)
		{
			return (corner == Corner.TopLeft || corner == Corner.TopRight);
		}
		protected override double GetDeltaHeight(Rect oldBoundingRectangle)
		{
			// The height change is measured against the padded line Y2, not against the
			// neighbour's bottom.
			return oldBoundingRectangle.Top - Y2;
		}
		public override void AdjustSize(Corner corner,
			Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
		{
			AdjustHeight(corner, oldBoundingRectangle, new Point(newBoundingRectangle.Left, Y2),
				ref newBoundingRectangle);
		}
		#endregion
	}
}
