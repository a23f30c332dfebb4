/*
 * Aligns the bottom edge of an element being moved or resized with the bottom edge of another
 * element. Both ends of the guide sit on the neighbour's bottom, so it is horizontal, and its
 * horizontal extent comes from SetHorizontalPosition in the base. Moving or resizing from a bottom
 * handle then puts the element's bottom on that Y.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    internal class BottomSnapLine : SnapLine
    {
        public BottomSnapLine()
            : base(SnapLineStyles.Bottom, SnapDirection.Horizontal) { }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Y1 and Y2 are equal after SetPosition, so using Y2 here gives the same distance as
            // using Y1.
            return Math.Abs(desiredBoundingRectangle.Bottom - Y2);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Keeps the left edge and sets the top so the bottom lands on the line; for
                // example, a line at 200 and a height of 40 give Top 160.
                snappingRect.Location = new Point(snappingRect.Left, Y1 - snappingRect.Height);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Unlike the padding guide, this compares bottom with bottom, so the neighbour can be
            // on either side.
            return Math.Abs(rectangleToSnapTo.Bottom - desiredBoundingRect.Bottom);
        }

        protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            Y1 = rectangleToSnapTo.Bottom;
            // Y1 is set before the base computes the horizontal extent, and Y2 after it.
            SetHorizontalPosition(rectangleToSnapTo, desiredBoundingRect);
            Y2 = rectangleToSnapTo.Bottom;          
        }

        public override bool CanSnapToCorner(Corner corner)
        {
            return corner == Corner.Bottom || corner == Corner.BottomLeft || corner == Corner.BottomRight;
        }

        protected override double GetDeltaHeight(Rect oldBoundingRectangle)
        {
            // Positive when the aligned bottom is below the old bottom, so the element grows
            // downward.
            return Y1 - oldBoundingRectangle.Bottom;
        }

        public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
        {
            AdjustHeight(corner, oldBoundingRectangle, newBoundingRectangle.TopLeft, ref newBoundingRectangle);
        }
    }
}
