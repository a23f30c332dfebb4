/*
 * Centres an element vertically on another element's middle. The middle is Top plus half the
 * Height. The guide is a horizontal line at that Y, drawn in red so it stands apart from edge
 * guides. A move shifts only the element's top, never its left edge.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    public class HorizontalCenterSnapLine : SnapLine
    {
        public HorizontalCenterSnapLine()
            : base(SnapLineStyles.HorizontalCenter, SnapDirection.Horizontal)
        {
            // m_SnapLine comes from the base; only its stroke colour is changed here.
            m_SnapLine.Stroke = Brushes.Red; 
        }

        private double GetHorizontalCenter(Rect rect)
        {
            return rect.Top + rect.Height/2;
        }

        public override double GetDistanceToSnapLine(Rect desiredBoundingRectangle)
        {
            // Compares the element's centre with Y1, which SetPosition sets equal to Y2.
            return Math.Abs(GetHorizontalCenter(desiredBoundingRectangle) - Y1);
        }

        public override void AdjustSnappingRect(Rect desiredBoundingRect, ref Rect snappingRect)
        {
            if (CanSnap(desiredBoundingRect))
            {
                // Uses the desired rectangle's height to centre; for example, a line at 150 and a
                // height of 40 give Top 130.
                snappingRect.Location = new Point(snappingRect.Left, Y1 - desiredBoundingRect.Height / 2);
            }
        }

        protected override double GetDistance(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Distance between the two centres, regardless of which element is taller.
            return Math.Abs(GetHorizontalCenter(rectangleToSnapTo) - GetHorizontalCenter(desiredBoundingRect));
        }

        protected override void SetPosition(Rect rectangleToSnapTo, Rect desiredBoundingRect)
        {
            // Both ends share one Y, so the guide is horizontal; its horizontal extent comes from
            // the base.
            Y1 = Y2 = GetHorizontalCenter(rectangleToSnapTo);
            SetHorizontalPosition(rectangleToSnapTo, desiredBoundingRect);
        }
    }
}
