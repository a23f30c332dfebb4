using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// Snap line for aligning the left edge of the dragged element with the left edge of a
    /// neighbour; X1 holds that shared x coordinate.
    /// </summary>
    public class LeftSnapLine : SnapLine
    {
        public LeftSnapLine() : base(SnapLineStyles.Left, SnapDirection.Horizontal)
        {
            
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Only the horizontal gap between left edges counts, so a neighbour far above or below
            // is still a candidate.
            return Math.Abs(desiredBoundingRectangle.Left - X1);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Only the x moves; the top is kept so snapping to this line never shifts the
                // element vertically.
                snappingRect.Location = new Point(X1, snappingRect.Top);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            return Math.Abs(rectangleToSnapTo.Left - desiredBoundingRect.Left);
        }

        /// <summary>
        /// X1 is always the neighbour's left edge; how the line is drawn depends on whether the two
        /// rectangles share any horizontal span.
        /// </summary>
        protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            X1 = rectangleToSnapTo.Left;

            // If the snapped element is to the right or left of the desired element,
            // line up our tops.
            if (rectangleToSnapTo.Left >= desiredBoundingRect.Right || desiredBoundingRect.Left >= rectangleToSnapTo.Right)
            {
                SetVerticalPosition(rectangleToSnapTo, desiredBoundingRect);
            }
            else
            {
                // If the bounding rectangles overlap, then we should extend our X2 line.
                X2 = rectangleToSnapTo.Left;
            }
        }

        public override bool CanSnapToCorner(Corner corner)
        {
            return corner == Corner.TopLeft || corner == Corner.BottomLeft;
        }

        protected override double GetDeltaWidth(Rect oldBoundingRectangle)
        {
            // Moving in to the right is a positive delta when snapping to the left.
            return oldBoundingRectangle.Left - X1;
        }

        public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
        {
            // The corner point keeps the new top and sets x to X1, pinning the left edge to the
            // line while resizing.
            AdjustWidth(corner, oldBoundingRectangle, new Point(X1, newBoundingRectangle.Top), ref newBoundingRectangle);
        }
    }
}
