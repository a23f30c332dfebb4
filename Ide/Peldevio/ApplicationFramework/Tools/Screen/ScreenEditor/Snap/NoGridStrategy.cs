/*
 * Lets elements move and resize freely, with no snapping. A free position passes through
 * unchanged. A direction step shifts the position by a fixed five-pixel amount, or changes the
 * width or height by that amount. The rectangle overloads ignore the neighbouring rectangles and
 * reduce to the point overloads, so each position ends up in GetSnapPosition(Point), which returns
 * its input. Shrinking is clamped so width or height never goes below 2.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class NoGridStrategy : SnapManagerStrategy
    {
        public NoGridStrategy(ScreenGrid screenGrid) : base(screenGrid)
        {
            
        }

        /// <summary>
        /// Step shared by directional moves and directional resizes; for example, Right from
        /// (10,20) gives (15,20).
        /// </summary>
        private const int s_IncrementalPixelMove = 5;

        public override Point GetSnapPosition(Point desiredPosition)
        {
            return desiredPosition;
        }

        /// <summary>
        /// Neighbouring rectangles play no part here; only the top-left corner is used.
        /// </summary>
        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles)
        {
            return GetSnapPosition(boundingRectangle.TopLeft);
        }

        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            return GetSnapPosition(boundingRectangle.TopLeft, direction);
        }

        /// <summary>
        /// Point is a struct, so startPosition is a local copy and the caller's value is left
        /// alone. A direction not listed in the switch returns the start position unchanged.
        /// </summary>
        public override Point GetSnapPosition(Point startPosition, Direction direction)
        {
            switch (direction)
            {
                case Direction.Right:
                    // Move to the right 5 pixels.
                    startPosition.X += s_IncrementalPixelMove;
                    break;
                case Direction.Left:
                    // Move to the left 5 pixels.
                    startPosition.X -= s_IncrementalPixelMove;
                    break;
                case Direction.Up:
                    // Move up 5 pixels.
                    startPosition.Y -= s_IncrementalPixelMove;
                    break;
                case Direction.Down:
                    // Move down 5 pixels.
                    startPosition.Y += s_IncrementalPixelMove;
                    break;
            }

            return GetSnapPosition(startPosition);
        }

        /// <summary>
        /// Resizing is free: the requested size comes back as is, and the corner and neighbours are
        /// not used.
        /// </summary>
        public override Size GetNewSize(Corner corner, Size newSize, Rect oldBoundingRectangle, 
        	IList<Rect> boundingRectangles)
        {
            return newSize;
        }

        /// <summary>
        /// Only the size changes here, not the location. Right and Down grow by the step. Left and
        /// Up shrink, but not below 2: a width of 6 going Left becomes Max(2, 1) = 2.
        /// </summary>
        public override Size GetNewSize(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            Size newSize = boundingRectangle.Size;            
            switch (direction)
            {
                case Direction.Right:
                    // Increase its width by 5 pixels.
                    newSize.Width += s_IncrementalPixelMove;
                    break;
                case Direction.Left:
                    // Decrease its width by 5 pixels.
                    newSize.Width = Math.Max(2, newSize.Width - s_IncrementalPixelMove);
                    break;
                case Direction.Down:
                    // Increase its Height by 5 pixels.
                    newSize.Height += s_IncrementalPixelMove;
                    break;
                case Direction.Up:
                    // Decrease its Height by 5 pixels.
                    newSize.Height = Math.Max(2, newSize.Height - s_IncrementalPixelMove);
                    break;
            }
            return newSize;
        }
    }
}
