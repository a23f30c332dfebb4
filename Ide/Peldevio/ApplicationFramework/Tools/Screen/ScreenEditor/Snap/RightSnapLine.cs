using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{    
    /// <summary>
    /// Snap line for aligning the right edge of the dragged element with the right edge of a
    /// neighbour.
    /// </summary>
    public class RightSnapLine : SnapLine
    {
        public RightSnapLine() : base(SnapLineStyles.Right, SnapDirection.Horizontal)
        {
            
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            return Math.Abs(desiredBoundingRectangle.Right - X1);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Subtracting the width makes the right edge, not the left, land on X1.
                snappingRect.Location = new Point(X1 - snappingRect.Width, snappingRect.Top);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            return Math.Abs(rectangleToSnapTo.Right - desiredBoundingRect.Right);
        }

        /// <summary>
        /// X1 is always the neighbour's right edge; side-by-side rectangles also get a vertical
        /// alignment, overlapping ones extend the line through X2.
        /// </summary>
        protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            X1 = rectangleToSnapTo.Right;

            // If the snapped element is to the right or left of the desired element,
            // line up our tops.
            if (rectangleToSnapTo.Left >= desiredBoundingRect.Right || desiredBoundingRect.Left >= rectangleToSnapTo.Right)
            {
                SetVerticalPosition(rectangleToSnapTo, desiredBoundingRect);
            }
            else
            {
                // If the bounding rectangles overlap, then we should extend our X2 line.
                X2 = rectangleToSnapTo.Right;
            }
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
            // The left edge is kept at the new top-left and the width is changed so the right edge
            // meets X1.
            AdjustWidth(corner, oldBoundingRectangle, newBoundingRectangle.TopLeft, ref newBoundingRectangle);
        }
    }
}
