/*
 * Snap line that keeps a gap between the right edge of the dragged rectangle and the left edge of
 * a neighbour. X2 holds the nearest neighbour's left edge, and X1 is placed SnappingDistance to
 * the left of it. A snapped rectangle then has its right edge moved onto X1. The base class
 * decides which neighbours count and when UpdateHorizonalPosition runs.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class RightPaddingSnapLine : HorizontalPaddingSnapLine
    {
        public RightPaddingSnapLine() : base(SnapLineStyles.PaddingRight)
        {
            
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Measured against X2, the neighbour's edge, not against X1 where the rectangle ends
            // up.
            return Math.Abs(desiredBoundingRectangle.Right - X2);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Puts the right edge on X1 and keeps the top; for example, X1 = 100 and width 30
                // give left 70.
                snappingRect.Location = new Point(X1 - snappingRect.Width, snappingRect.Top);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            return Math.Abs(rectangleToSnapTo.Left - desiredBoundingRect.Right);
        }

        /// <summary>
        /// A NaN X2 means no neighbour has been taken yet. Across several neighbours the leftmost
        /// left edge wins: left edges 120 and 110 give X2 = 110, and with a SnappingDistance of 8,
        /// X1 = 102.
        /// </summary>
        protected override void UpdateHorizonalPosition(Rect rectangleToSnapTo)
        {
            double left = rectangleToSnapTo.Left;
            if (double.IsNaN(X2))
            {
                X2 = left;
            }
            else
            {
                X2 = Math.Min(X2, left);
            }
            X1 = X2 - SnappingDistance;
        }

        protected override bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Skips neighbours that lie wholly to the left of the dragged rectangle.
            return desiredBoundingRect.Left <= rectangleToSnapTo.Right;
        }

        public override bool CanSnapToCorner(Corner corner)
        {
            return corner == Corner.TopRight || corner == Corner.BottomRight;
        }

        protected override double GetDeltaWidth(Rect oldBoundingRectangle)
        {
            // Moving out to the right (X1) is a positive delta when snapping to the right.
            return X1 - oldBoundingRectangle.Right;
        }

        public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
        {
            // The new top-left is passed as the anchor, so only the right side moves.
            AdjustWidth(corner, oldBoundingRectangle, newBoundingRectangle.TopLeft, ref newBoundingRectangle);
        }
    }
}
