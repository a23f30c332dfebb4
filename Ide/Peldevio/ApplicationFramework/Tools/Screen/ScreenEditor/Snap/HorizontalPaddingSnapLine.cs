/*
 * Shared base for the left and right padding guides, which span a horizontal gap between two
 * elements. A neighbour is used only if the two elements overlap vertically and the subclass's
 * IsValidPosition accepts it. In that case the subclass sets X1 and X2 across the gap, and this
 * class picks one Y for both ends. The guide is shown only while the element sits exactly one
 * padding away.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class HorizontalPaddingSnapLine : SnapLine
    {
        public HorizontalPaddingSnapLine(SnapLineStyles snapLineStyle) : base(snapLineStyle, SnapDirection.Vertical)
        {
        }

        protected bool IsPossibleToSnap(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // True when the vertical ranges overlap or touch.
            return desiredBoundingRect.Bottom >= rectangleToSnapTo.Top &&
                   desiredBoundingRect.Top <= rectangleToSnapTo.Bottom;
        }

        protected virtual bool IsValidPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // False by default, so SetPosition never moves the guide unless a subclass overrides
            // this.
            return false;
        }

        /// <summary>
        /// Subclasses set X1 and X2 here; the base leaves them unchanged.
        /// </summary>
        protected virtual void UpdateHorizonalPosition(Rect rectangleToSnapTo)
        {
        }

        protected virtual double GetVerticalPosition(Rect desiredBoundingRect, Rect rectangleToSnapTo)
        {
            var minHeight = Math.Min(rectangleToSnapTo.Height, desiredBoundingRect.Height);
            var minTop = Math.Min(desiredBoundingRect.Top, rectangleToSnapTo.Top);
            var maxTop = Math.Max(desiredBoundingRect.Top, rectangleToSnapTo.Top);
            var minBottom = Math.Min(desiredBoundingRect.Bottom, rectangleToSnapTo.Bottom);
            // This branch applies when the element spans the neighbour vertically. It returns the
            // neighbour's centre: for an element from 0 to 100 and a neighbour from 20 to 60,
            // minTop is 0, top is 20 and minHeight is 40, giving 40.
            if (desiredBoundingRect.Top <= minTop && desiredBoundingRect.Bottom >= rectangleToSnapTo.Bottom)
            {
                var top = Math.Abs(desiredBoundingRect.Top - rectangleToSnapTo.Top);
                return minTop + top + minHeight / 2;
            }
            // Otherwise the result is the middle of the overlapping band: for an element from 50
            // to 150 and a neighbour from 0 to 100, maxTop is 50 and minBottom is 100, giving 75.
            return Math.Abs(maxTop) + Math.Abs(maxTop - minBottom) / 2;
        }

        protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            if (IsPossibleToSnap(rectangleToSnapTo, desiredBoundingRect) && IsValidPosition(rectangleToSnapTo, desiredBoundingRect))
            {
                // X is updated before Y, and both happen only for a neighbour that passes the two
                // checks; other neighbours leave the guide unchanged.
                UpdateHorizonalPosition(rectangleToSnapTo);
                Y1 = Y2 = GetVerticalPosition(desiredBoundingRect, rectangleToSnapTo);
            }
        }
        
        public override Visibility GetVisibility(Rect snappingRect)
        {
            // Uses exact double equality, so the guide appears only when the gap matches
            // SnappingDistance precisely, as it does after AdjustSnappingRect.
            return GetDistanceToSnapLine(snappingRect) == SnappingDistance ? Visibility.Visible : Visibility.Hidden;
        } 
    }
}
