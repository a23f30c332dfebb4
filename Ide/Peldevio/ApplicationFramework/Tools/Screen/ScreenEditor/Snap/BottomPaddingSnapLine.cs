/*
 * Builds the padding guide under an element being moved or resized. The guide starts at the top
 * edge of a neighbour below, kept in Y2, and ends at Y1, one SnappingDistance above it, so it
 * spans the padding gap. The overrides supply the bottom-specific parts: which neighbours count,
 * where the guide lies, and how the element's bottom edge is pulled onto Y1 when dragged or
 * resized.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class BottomPaddingSnapLine : VerticalPaddingSnapLine
    {
        public BottomPaddingSnapLine()
            : base(SnapLineStyles.PaddingBottom)
        {
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Measures from the element's bottom to the neighbour's top (Y2), not to the padded
            // position Y1.
            return Math.Abs(desiredBoundingRectangle.Bottom - Y2);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Places the element's bottom on Y1. For example, a neighbour top of 100 and a
                // SnappingDistance of 8 give Y2 = 100 and Y1 = 92, so a 30-high element gets Top
                // 62.
                snappingRect.Location = new Point(snappingRect.Left, Y1 - snappingRect.Height);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            return Math.Abs(rectangleToSnapTo.Top - desiredBoundingRect.Bottom);
        }

        protected override bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Only neighbours whose top is at or below the element's bottom qualify; edges that
            // touch still count.
            return desiredBoundingRect.Bottom <= rectangleToSnapTo.Top;
        }

        protected override void UpdateVerticalPosition(Rect rectangleToSnapTo)
        {
            var valueToSnap = rectangleToSnapTo.Top;
            // NaN means no neighbour top has been recorded yet; after that, the smaller (higher)
            // of the stored and new tops is kept.
            if(!Double.IsNaN(Y2))
            {
                Y2 = Math.Min(Y2, valueToSnap);
            }
            else
            {
                Y2 = valueToSnap;
            }
            // Y1 is always recomputed from Y2, so the two stay exactly SnappingDistance apart.
            Y1 = Y2 - SnappingDistance;
        }

        public override bool CanSnapToCorner(Corner corner)
        {
            return corner == Corner.Bottom || corner == Corner.BottomLeft || corner == Corner.BottomRight;
        }

        protected override double GetDeltaHeight(Rect oldBoundingRectangle)
        {
            // Positive when the snapped bottom lies below the old bottom, meaning the element gets
            // taller.
            return Y1 - oldBoundingRectangle.Bottom;
        }

        public override void AdjustSize(Corner corner, Rect oldBoundingRectangle, ref Rect newBoundingRectangle)
        {
           // Only the height is adjusted; the new rectangle's top-left corner is passed as the
           // fixed point.
           AdjustHeight(corner, oldBoundingRectangle, newBoundingRectangle.TopLeft, ref newBoundingRectangle);  
        }
    }
}
