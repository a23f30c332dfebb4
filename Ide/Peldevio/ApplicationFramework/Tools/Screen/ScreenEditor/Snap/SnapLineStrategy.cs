/*
 * Snaps moved and resized screen elements to snap lines taken from the bounding rectangles of
 * other elements. A position request asks the provider for the nearest lines and lets each line
 * adjust a working rectangle. It then shows or hides each line according to the final rectangle. A
 * resize request first places the new size against the corner opposite the fixed one, then runs
 * the same adjust-and-show pass through each line's size adjustment. Directional moves and resizes
 * step by 5 units; if snapping pulls the result back, they step again by the snapping distance so
 * the element can leave a line.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class SnapLineStrategy : SnapManagerStrategy
    {

        /// <summary>
        /// Supplies the nearest snap lines for both moving and sizing, and the set exposed through
        /// SnapLines.
        /// </summary>
        private readonly SnapLineProvider snapLineProvider;

        public SnapLineStrategy(ScreenGrid screenGrid)
            : base(screenGrid)
        {
            snapLineProvider = new SnapLineProvider();
        }
        /// <summary>
        /// A bare point has no rectangle to compare against other elements, so it is returned
        /// unchanged.
        /// </summary>
        public override Point GetSnapPosition(Point desiredPosition)
        {
            return desiredPosition;
        }

        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles)
        {
            return GetSnappingPosition(boundingRectangle, snapLineProvider.GetNearestSnapLines(boundingRectangle, boundingRectangles));
        }

        /// <summary>
        /// Nudges the rectangle one step in the given direction and snaps the result. If the
        /// snapped position has not moved past the original in the requested direction, the step is
        /// extended by the snapping distance and snapped again. Left and up steps go through
        /// MaintainSizeGreaterThan, so a coordinate of 3 or less becomes 5.
        /// </summary>
        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            var pos = boundingRectangle.TopLeft;
            // Created only to read SnappingDistance for the second step.
            var sl = new SnapLine();
            var display = boundingRectangle;

            switch (direction)
            {
                case Direction.Right:
                    display.X = display.X + 5;
                    pos = GetSnapPosition(display, boundingRectangles);
                    if (pos.X <= boundingRectangle.X)
                    {
                        // Example: X 100 gives a first try at 105. If that snaps back to 100, the
                        // second try is at 105 plus SnappingDistance.
                        display.X = display.X + sl.SnappingDistance;
                        pos = GetSnapPosition(display, boundingRectangles);
                    }
                    break;
                case Direction.Left:
                    display.X = MaintainSizeGreaterThan(display.X - 5);
                    pos = GetSnapPosition(display, boundingRectangles);
                    if (pos.X >= boundingRectangle.X)
                    {
                        display.X = MaintainSizeGreaterThan(display.X - sl.SnappingDistance);
                        pos = GetSnapPosition(display, boundingRectangles);
                    }
                    break;
                case Direction.Up:
                    display.Y = MaintainSizeGreaterThan(display.Y - 5);
                    pos = GetSnapPosition(display, boundingRectangles);
                    if (pos.Y >= boundingRectangle.Y)
                    {
                        display.Y = MaintainSizeGreaterThan(display.Y - sl.SnappingDistance);
                        pos = GetSnapPosition(display, boundingRectangles);
                    }
                    break;
                case Direction.Down:
                    display.Y = display.Y + 5;
                    pos = GetSnapPosition(display, boundingRectangles);
                    if (pos.Y <= boundingRectangle.Y)
                    {
                        display.Y = display.Y + sl.SnappingDistance;
                        pos = GetSnapPosition(display, boundingRectangles);
                    }
                    break;
            }
            return pos;
        }

        /// <summary>
        /// Moves a free point by a fixed 5 units with no snapping; Up subtracts from Y and Down
        /// adds to it.
        /// </summary>
        public override Point GetSnapPosition(Point startPoint, Direction direction)
        {
            var pos = startPoint;

            switch (direction)
            {
                case Direction.Right:
                    pos.X = pos.X + 5;
                    break;
                case Direction.Left:
                    pos.X = pos.X - 5;
                    break;
                case Direction.Up:
                    pos.Y = pos.Y - 5;
                    break;
                case Direction.Down:
                    pos.Y = pos.Y + 5;
                    break;
            }

            return pos;
        }

        /// <summary>
        /// Each line adjusts snappedInRect while reading the unchanged desired rectangle, so a
        /// later line sees the corrections of earlier ones in the working copy. Line visibility is
        /// judged from the final rectangle, and only its top-left corner is returned.
        /// </summary>
        public Point GetSnappingPosition(Rect desiredBoundingRect, IList<SnapLine> snapLines)
        {
            var snappedInRect = desiredBoundingRect;

            foreach (var line in snapLines)
                line.AdjustSnappingRect(desiredBoundingRect, ref snappedInRect);

            SetVisibilityOfLines(snappedInRect, snapLines);
            return snappedInRect.TopLeft;
        }

        /// <summary>
        /// Sets each line's Visibility from its own GetVisibility test against the final rectangle;
        /// lines not in the list are left as they are.
        /// </summary>
        private void SetVisibilityOfLines(Rect rect, IList<SnapLine> snapLines)
        {
            foreach (var element in snapLines)
                element.Line.Visibility = element.GetVisibility(rect);
        }


        /// <summary>
        /// ToArray builds a new array on each read, so changing the returned array does not alter
        /// the provider's collection.
        /// </summary>
        public SnapLine[] SnapLines
        {
            get { return snapLineProvider.SnapLines.ToArray(); }
        }

        /// <summary>
        /// Maps the fixed corner to the opposite one, the corner being dragged. Unknown values fall
        /// back to TopLeft.
        /// </summary>
        public Corner GetSizingCorner(Corner fixtCorner)
        {
            switch (fixtCorner)
            {
                case Corner.TopLeft: return Corner.BottomRight;
                case Corner.Top: return Corner.Bottom;
                case Corner.TopRight: return Corner.BottomLeft;
                case Corner.Right: return Corner.Left;
                case Corner.BottomRight: return Corner.TopLeft;
                case Corner.Bottom: return Corner.Top;
                case Corner.BottomLeft: return Corner.TopRight;
                case Corner.Left: return Corner.Right;
                default: return Corner.TopLeft;
            }
        }

        /// <summary>
        /// Snaps a free resize. The fixed corner is turned into the dragged corner, and the
        /// provider returns the lines near that corner of the old rectangle. GetSizingSize then
        /// fits the new size against those lines.
        /// </summary>
        public override Size GetNewSize(Corner fixtCorner, Size newSize, Rect oldBoundingRectangle, IList<Rect> boundingRectangles)
        {
            // no snap lines yet
            if (boundingRectangles.Count == 0)
                return newSize;

            Corner sizingCorner = GetSizingCorner(fixtCorner);
            var snapLines = snapLineProvider.GetNearestSnapLines(sizingCorner, oldBoundingRectangle, boundingRectangles);

            return GetSizingSize(sizingCorner, newSize, oldBoundingRectangle, snapLines);
        }

        /// <summary>
        /// Resizes by one 5-unit step. Every branch calls the corner overload with Corner.TopLeft,
        /// which maps to the BottomRight dragged corner, so CalculateFixedPointOfSize keeps the old
        /// origin. If snapping leaves the size no larger (or, when shrinking, no smaller) than
        /// before, the change is extended by SnappingDistance plus 5 and snapped again. Example:
        /// width 50 tries 55; if that snaps back to 50, the next try is 50 + SnappingDistance + 5.
        /// </summary>
        public override Size GetNewSize(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            var display = boundingRectangle;
            var sl = new SnapLine();

            // Starts as the current size, which is returned for an unknown direction or when the
            // first snapping call throws.
            var size = boundingRectangle.Size;
            try
            {
                switch (direction)
                {
                    case Direction.Right:
                        display.Width = display.Width + 5;
                        size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                        // Feeding the snapped size back into display makes the retry start from
                        // the snapped width rather than from the 5-unit step.
                        display.Size = size;

                        if (display.Width <= boundingRectangle.Width)
                        {
                            display.Width = display.Width + (sl.SnappingDistance + 5);
                            size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                            display.Size = size;
                        }

                        break;
                    case Direction.Left:
                        display.Width = MaintainSizeGreaterThan(display.Width - 5);
                        size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                        display.Size = size;

                        if (display.Width >= boundingRectangle.Width)
                        {
                            display.Width = MaintainSizeGreaterThan(display.Width - (sl.SnappingDistance + 5));
                            size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                            display.Size = size;
                        }

                        break;
                    case Direction.Up:
                        display.Height = MaintainSizeGreaterThan(display.Height - 5);
                        size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                        display.Size = size;

                        if (display.Height >= boundingRectangle.Height)
                        {
                            display.Height = MaintainSizeGreaterThan(display.Height - (sl.SnappingDistance + 5));
                            size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                            display.Size = size;
                        }
                        break;
                    case Direction.Down:
                        display.Height = display.Height + 5;
                        size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                        display.Size = size;

                        if (display.Height <= boundingRectangle.Height)
                        {
                            display.Height = display.Height + (sl.SnappingDistance + 5);
                            size = GetNewSize(Corner.TopLeft, display.Size, boundingRectangle, boundingRectangles);
                            display.Size = size;
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            return size;
        }

        /// <summary>
        /// Builds the rectangle for the new size, moving the dragged corner and holding the
        /// opposite side still. The growth in width or height is subtracted from Left or Top only
        /// when the dragged corner is on that side, and the shifted coordinate passes through
        /// MaintainSizeGreaterThan. Example: Left 100, Width 50 and new Width 70 with Corner.Left
        /// give Left 80. Right, Bottom, BottomRight and any other value keep the old origin.
        /// </summary>
        private Rect CalculateFixedPointOfSize(Corner fixedPosition, Size size, Rect boundingRectangle)
        {
            var width = size.Width - boundingRectangle.Width;
            var height = size.Height - boundingRectangle.Height;

            if (fixedPosition == Corner.Left)
                return new Rect(MaintainSizeGreaterThan(boundingRectangle.Left - width), boundingRectangle.Top, size.Width, size.Height);
            else if (fixedPosition == Corner.Top)
                return new Rect(boundingRectangle.Left, MaintainSizeGreaterThan(boundingRectangle.Top - height), size.Width, size.Height);
            else if (fixedPosition == Corner.TopLeft)
                return new Rect(MaintainSizeGreaterThan(boundingRectangle.Left - width), MaintainSizeGreaterThan(boundingRectangle.Top - height), size.Width, size.Height);
            else if (fixedPosition == Corner.TopRight)
                return new Rect(boundingRectangle.Left, MaintainSizeGreaterThan(boundingRectangle.Top - height), size.Width, size.Height);
            else if (fixedPosition == Corner.BottomLeft)
                return new Rect(MaintainSizeGreaterThan(boundingRectangle.Left - width), boundingRectangle.Top, size.Width, size.Height);
            else
                return new Rect(boundingRectangle.Left, boundingRectangle.Top, size.Width, size.Height);
        }

        /// <summary>
        /// Used for both coordinates and sizes. Any value above 3 is returned as is, and 3 or less,
        /// including negatives, becomes 5. Example: 4 stays 4, and 2 becomes 5.
        /// </summary>
        private double MaintainSizeGreaterThan(double delta)
        {
            return delta > 3 ? delta : 5;
        }

        /// <summary>
        /// The fixtCorner passed in here is the dragged corner from GetSizingCorner. Each line's
        /// AdjustSize works on the same working rectangle in turn. Visibility is then set from the
        /// result, and only its size is returned.
        /// </summary>
        private Size GetSizingSize(Corner fixtCorner, Size newSize, Rect oldBoundingRectangle, IList<SnapLine> snapLines)
        {
            var snappedInRect = CalculateFixedPointOfSize(fixtCorner, newSize, oldBoundingRectangle);

            foreach (var line in snapLines)
                line.AdjustSize(fixtCorner, oldBoundingRectangle, ref snappedInRect);

            SetVisibilityOfLines(snappedInRect, snapLines);

            return snappedInRect.Size;
        }
    }
}
