/*
 * Builds the padding guide to the left of an element being moved or resized. X1 holds the right
 * edge of a qualifying neighbour, and X2 is one SnappingDistance to the right of it. Moving or
 * resizing from a left-side handle puts the element's left edge on X2.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class LeftPaddingSnapLine : HorizontalPaddingSnapLine
    {
        public LeftPaddingSnapLine() : base(SnapLineStyles.PaddingLeft)
        {
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Measures from the element's left edge to the neighbour's right edge (X1), not to the
            // padded position X2.
            return Math.Abs(desiredBoundingRectangle.Left - X1);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // For example, a neighbour right edge of 100 and a SnappingDistance of 8 give X1 =
                // 100 and X2 = 108, so the element's Left becomes 108.
                snappingRect.Location = new Point(X1 + SnappingDistance, snappingRect.Top);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            return Math.Abs(rectangleToSnapTo.Right - desiredBoundingRect.Left);
        }

        protected override bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Only neighbours that end at or before the element's left edge qualify.
            return desiredBoundingRect.Left >= rectangleToSnapTo.Right;
        }

        protected override void UpdateHorizonalPosition(Rect rectangleToSnapTo)
        {
            var valueToSnap = rectangleToSnapTo.Right;
            // NaN means no right edge has been recorded yet; after that, the smaller of the stored
            // and new values is kept.
            if (!Double.IsNaN(X1))
            {
                X1 = Math.Min(X1, valueToSnap);
            }
            else
            {
                X1 = valueToSnap;
            }
            // X2 is always recomputed from X1, so the guide's width equals SnappingDistance.
            X2 = X1 + SnappingDistance;
        }

        public override bool CanSnapToCorner(Corner corner)
        {
            return corner == Corner.Left || corner == Corner.TopLeft || corner == Corner.BottomLeft;
        }

        protected override double GetDeltaWidth(Rect oldBoundingRectangle)
        {
            // Positive when X2 lies left of the old left edge, meaning the element widens.
            return oldBoundingRectangle.Left - X2;
        }

        public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
        {
            // The point passed to AdjustWidth uses X2 for its X and the new rectangle's top for
            // its Y.
            AdjustWidth(corner, oldBoundingRectangle, new Point(X2, newBoundingRectangle.Top), ref newBoundingRectangle);
        }
    }
}
