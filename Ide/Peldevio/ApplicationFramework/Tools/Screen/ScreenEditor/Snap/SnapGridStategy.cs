/*
 * Snaps positions and sizes to a grid whose cell size comes from the shared ScreenGrid. Each
 * rectangle overload takes the top-left or bottom-right corner and passes it to the point
 * overloads, ignoring the neighbouring rectangles. A directional move snaps first, then steps one
 * cell along the chosen axis and keeps the other axis at its unsnapped start value. A directional
 * resize moves the bottom-right corner that way and keeps width or height at least 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class SnapGridStategy : SnapManagerStrategy
    {
        public SnapGridStategy(ScreenGrid screenGrid) : base(screenGrid)
        {
        }

        public override Point GetSnapPosition(Point newPosition)
        {
            // Adds 1/24 of a cell before flooring, so a point just short of a grid line is pulled
            // onto it. With a cell of 10, x = 9.6 gives Floor(10.017/10) = 1, so x becomes 10; x =
            // 9.5 gives Floor(9.917/10) = 0, so x becomes 0.
            double x = Math.Floor((newPosition.X + m_ScreenGrid.Size.X / 24) / Math.Floor(m_ScreenGrid.Size.X)) * m_ScreenGrid.Size.X;
            double y = Math.Floor((newPosition.Y + m_ScreenGrid.Size.Y / 24) / Math.Floor(m_ScreenGrid.Size.Y)) * m_ScreenGrid.Size.Y;
            return new Point(x, y);
        }


        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles)
        {
            return GetSnapPosition(boundingRectangle.TopLeft);
        }

        public override Point GetSnapPosition(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            return GetSnapPosition(boundingRectangle.TopLeft, direction);
        }

        public override Point GetSnapPosition(Point startPosition, Direction direction)
        {
            Point newPosition = GetSnapPosition(startPosition);

            switch (direction)
            {
                case Direction.Right:
                    // Steps a full cell only when the snapped X equals the start's integer part,
                    // meaning the start already lay on a line: with a cell of 10, a start of 20
                    // snaps to 20 and becomes 30.
                    if (newPosition.X == (int)startPosition.X)
                    {
                        newPosition.X = newPosition.X + m_ScreenGrid.Size.X; // always move at least one increment
                    }
                    newPosition.Y = startPosition.Y;
                    break;
                case Direction.Left:
                    // Left always subtracts a cell from the snapped value: starts of 20 and 23
                    // both give 10.
                    newPosition.X = newPosition.X - m_ScreenGrid.Size.X;
                    newPosition.Y = startPosition.Y;
                    break;
                case Direction.Up:
                    newPosition.Y = newPosition.Y - m_ScreenGrid.Size.Y;
                    newPosition.X = startPosition.X;
                    break;
                case Direction.Down:
                    if (newPosition.Y == (int)startPosition.Y)
                    {
                        newPosition.Y = newPosition.Y + m_ScreenGrid.Size.Y; // always move at least one increment
                    }
                    newPosition.X = startPosition.X;
                    break;
            }
            return newPosition;
        }

        public override Size GetNewSize(Corner corner, Size newSize, Rect oldBoundingRectangle, IList<Rect> boundingRectangles)
        {
            // Width and height are snapped like coordinates, so the size becomes a multiple of the
            // cell, with the same 1/24 pull upward.
            Point snappedPoint = GetSnapPosition(new Point(newSize.Width, newSize.Height));
            return new Size(snappedPoint.X, snappedPoint.Y);
        }

        public override Size GetNewSize(Rect boundingRectangle, IList<Rect> boundingRectangles, Direction direction)
        {
            Point newPoint = new Point();
            Size newSize = boundingRectangle.Size;
            switch (direction)
            {
                case Direction.Right:
                    // Increase its width by 1 grid.
                    newPoint = GetSnapPosition(boundingRectangle.BottomRight, direction);
                    // The clamp keeps the width at least 2 when a Left step would put the right
                    // edge on or before the left edge.
                    newSize.Width = Math.Max(newPoint.X - boundingRectangle.Left, 2);
                    break;
                case Direction.Left:
                    newPoint = GetSnapPosition(boundingRectangle.BottomRight, direction);
                    newSize.Width = Math.Max(newPoint.X - boundingRectangle.Left, 2);
                    break;
                case Direction.Down:
                    newPoint = GetSnapPosition(boundingRectangle.BottomRight, direction);
                    newSize.Height = Math.Max(newPoint.Y - boundingRectangle.Top, 2);
                    break;
                case Direction.Up:
                    newPoint = GetSnapPosition(boundingRectangle.BottomRight, direction);
                    newSize.Height = Math.Max(newPoint.Y - boundingRectangle.Top, 2);
                    break;
            }
            return newSize;
        }
    }
}
