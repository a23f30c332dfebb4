/*
 * Base for padding snap lines that sit a gap away from a neighbouring rectangle. SetPosition runs
 * a fixed sequence: it checks for horizontal overlap, asks the subclass through IsValidPosition,
 * lets UpdateVerticalPosition set Y1 and Y2, and then puts X1 and X2 at the centre of the overlap.
 * IsValidPosition returns false by default, so a subclass must override it for the line ever to be
 * placed.
 */
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
	public class VerticalPaddingSnapLine : SnapLine
	{
		#region Constructors
		public VerticalPaddingSnapLine(SnapLineStyles snapLineStyle)
			: base(snapLineStyle, SnapDirection.Horizontal)
		{
		}
		#endregion

		protected bool IsPossibleToSnap(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
            // The overlap test is inclusive, so touching edges count: a rectangle spanning 0 to 50
            // qualifies next to a neighbour spanning 50 to 100.
            return (desiredBoundingRect.Right >= rectangleToSnapTo.Left && desiredBoundingRect.Left <= rectangleToSnapTo.Right);
		}
        protected virtual double GetHorizontalPosition(Rect desiredBoundingRect, Rect rectangleToSnapTo)
        {
            // Example with desired 0..100 and neighbour 20..60: the first branch gives 0 + 20 +
            // 40/2 = 40, the neighbour's centre. Example with desired 10..110 and neighbour 0..60:
            // the first branch does not apply, and the fallback gives 10 + 50/2 = 35, the centre
            // of the overlap 10..60.
            double middlePosition = Math.Min(rectangleToSnapTo.Width, desiredBoundingRect.Width);
            double right = Math.Max(desiredBoundingRect.Left, rectangleToSnapTo.Left);
            double rightLine = Math.Min(desiredBoundingRect.Right, rectangleToSnapTo.Right);
            if (desiredBoundingRect.Right  >= rectangleToSnapTo.Right)
            {
                double left = Math.Min(desiredBoundingRect.Left, rectangleToSnapTo.Left);
                if (desiredBoundingRect.Left <= left)
                {
                    double leftCorrection = Math.Abs(desiredBoundingRect.Left - rectangleToSnapTo.Left);
                    return left + leftCorrection + (middlePosition / 2);
                }
            }
            return Math.Abs(right) + Math.Abs(right - rightLine) / 2;
        }
		protected virtual bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			return false;
		}
		protected virtual void UpdateVerticalPosition(Rect rectangleToSnapTo)
		{
		}
		protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
		{
			if (IsPossibleToSnap(rectangleToSnapTo, desiredBoundingRect))
			{
				if (IsValidPosition(rectangleToSnapTo, desiredBoundingRect))
				{
					UpdateVerticalPosition(rectangleToSnapTo);
					X1 = X2 = GetHorizontalPosition(desiredBoundingRect, rectangleToSnapTo);
				}
			}
		}
		public override Visibility GetVisibility(Rect snappingRect)
		{
			// The comparison is exact on doubles, so the line shows only when the distance equals
			// SnappingDistance exactly.
			if (GetDistanceToSnapLine(snappingRect) == SnappingDistance)
			{
				return Visibility.Visible;
			}
			return Visibility.Hidden;
		}
	}
}
