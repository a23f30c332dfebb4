/*
 * Moves one end of a line shape to a dragged point and writes the result back to the line adapter.
 * Resize stores the drag state and picks a target point, then ChangeLineSize applies grid snapping
 * and assigns the point to X1/Y1 or X2/Y2. With Shift held, the point is projected onto the line
 * through the original position, using the slope given to SetSlopeCoefficient, so the slope must
 * be set first. ToggleOffResize replays the last drag with a new mouse point.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    public class AdornedLineResizer
    {
        private readonly IModifierKeysInfo modifierKeysInfo;
        private readonly LayoutObjectAdapterLine layoutObjectAdapterLine;
        private readonly ISnapService snapService;
        /// <summary>
        /// Which end is being dragged; set by Resize and reused by ToggleOffResize.
        /// </summary>
        private PointInLine pointInLine;
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private Point originalPosition = new Point(0,0);
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private Point changedPosition = new Point(0,0);
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private Point newPosition = new Point(0,0);
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        private double slopeCoefficient = 0;

        public AdornedLineResizer(
            IModifierKeysInfo modifierKeysInfo,
            LayoutObjectAdapterLine layoutObjectAdapterLine,
            ISnapService snapService)
        {
            this.modifierKeysInfo = modifierKeysInfo;
            this.layoutObjectAdapterLine = layoutObjectAdapterLine;
            this.snapService = snapService;
        }

        protected bool ItsAHorizontalStraightLine
        {
            // Rounded to two decimals, so a slope of 0.004 counts as horizontal while 0.02 does
            // not.
            get { return Math.Round(slopeCoefficient, 2) == 0; }
        }

        protected bool ItsAVerticalStraightLine
        {
            get { return Double.IsInfinity(slopeCoefficient); }
        }
        

        private bool ItsNotAStraightLine
        {
            get
            {
                // True when the drag moved further horizontally than vertically, and false on a
                // tie. Example: from (10,10) to (40,20) gives dX 30 and dY 10, so true.
                var dX = Math.Abs(originalPosition.X - changedPosition.X);
                var dY = Math.Abs(originalPosition.Y - changedPosition.Y);

                return ((dX <= dY) == false);
            }
        }

        public Point ResizedPosition
        {
            get { return newPosition; }
        }

        public void SetSlopeCoefficient(double coefficient)
        {
            slopeCoefficient = coefficient;
        }

        public void Resize(Point originalPosition, Point changedPosition, PointInLine pointInLine)
        {
            this.originalPosition = originalPosition;
            this.pointInLine = pointInLine;
            this.changedPosition = changedPosition;

            // Shift keeps the end on the line's current direction; without it the raw mouse point
            // is used and snapped later.
            if (modifierKeysInfo.ShiftKeyDown)
            {
                newPosition = CalculateSnapPosition();
            }
            else
            {
                newPosition = this.changedPosition;
            }

            ChangeLineSize();
        }

        private void ChangeLineSize()
        {
            // Shift positions are not snapped here: the vertical and horizontal cases were already
            // snapped in CalculateSnapPosition, and the sloped case keeps its exact projected
            // point.
            if (modifierKeysInfo.ShiftKeyDown == false)
            {
                newPosition = snapService.GetSnapPosition(newPosition);
            }

            // Any other PointInLine value leaves the line untouched, though ResizedPosition still
            // holds the new point.
            if (pointInLine != PointInLine.Start && pointInLine != PointInLine.End)
            {
                return;
            }

            if (pointInLine == PointInLine.Start)
            {
                layoutObjectAdapterLine.X1 = newPosition.X;
                layoutObjectAdapterLine.Y1 = newPosition.Y;
            }
            else if (pointInLine == PointInLine.End)
            {
                layoutObjectAdapterLine.X2 = newPosition.X;
                layoutObjectAdapterLine.Y2 = newPosition.Y;
            }
        }

        /// <summary>
        /// Calculate the position for the changed coordinate so it does not leave the line.
        /// </summary>
        /// <returns>Snap position.</returns>
        private Point CalculateSnapPosition()
        {
            // A vertical line keeps X1 and takes the mouse Y, and a horizontal line keeps Y1 and
            // takes the mouse X; both results pass through the snap service.
            if (ItsAVerticalStraightLine)
            {
                return snapService.GetSnapPosition(new Point(layoutObjectAdapterLine.X1, changedPosition.Y));
            }

            if (ItsAHorizontalStraightLine)
            {
                return snapService.GetSnapPosition(new Point(changedPosition.X, layoutObjectAdapterLine.Y1));
            }

            var position = new Point();
            // For a mostly horizontal drag the mouse Y is kept and X is solved from y = m(x − x0)
            // + y0. Example: slope 2, original (10,10), mouse (40,20) gives X = (20 − 10 + 20)/2 =
            // 15, so (15,20).
            if (ItsNotAStraightLine)
            {
                position.Y = changedPosition.Y;
                position.X = position.Y - originalPosition.Y + (slopeCoefficient * originalPosition.X);
                position.X = position.X / slopeCoefficient;
            }
            else
            {
                // Otherwise the mouse X is kept and Y is read off the line. Example: slope 2,
                // original (10,10), mouse (20,40) gives Y = 2·(20 − 10) + 10 = 30, so (20,30).
                position.X = changedPosition.X;
                position.Y = slopeCoefficient * (position.X - originalPosition.X) + originalPosition.Y;
            }            

            return position;
        }

        public void ToggleOffResize(Point currentMousePosition)
        {
            // Reruns Resize with the stored start point and end under the current Shift state, so
            // Resize must have run once before.
            this.Resize(originalPosition, currentMousePosition, pointInLine);
        }        
    }
}
