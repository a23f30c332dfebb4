/*
 * Draws a linear meter as a filled bar. The scale and its text are drawn first, then a rectangle
 * whose length along the meter is in proportion to Value within Minimum..Maximum. A horizontal bar
 * grows to the right from the left margin, and a vertical bar grows upward from the bottom margin.
 * The bar gets a solid fill when IndicatorColor has no fill direction, and otherwise a gradient
 * from StartColor to EndColor.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;
    using System.Drawing;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common;

    public class LinearMeterCF : LinearMeterBaseCF
    {
        public LinearMeterCF()
            : base()
        {
        }

        protected override void DrawIndicator(OffscreenGraphics graphics)
        {
            // The scale is drawn before the bar, so the bar paints over any part of the scale it
            // overlaps.
            DrawScaleWithText(graphics);
            if (this.Orientation == OrientationCF.Horizontal)
            {
                DrawHorzIndicator(graphics);
            }
            else
            {
                DrawVertIndicator(graphics);
            }
        }

        private void DrawVertIndicator(OffscreenGraphics graphics)
        {
            int nSegmentX;
            int nSegmentY;
            Rectangle clipRect;

            nSegmentX = Left + (int)Math.Round(m_IndicatorMargin.Left);
            int nSegmentLength = Width - (int)Math.Round(m_IndicatorMargin.Left + m_IndicatorMargin.Right);
            int nSegmentWidth = SegmentLength;
            // The top edge sits SegmentLength above the bottom margin, so a larger value moves the
            // top up while the bottom stays fixed. Across the meter, the bar spans the width
            // between the left and right margins.
            nSegmentY = Top + Height - (int)Math.Round(m_IndicatorMargin.Bottom) - nSegmentWidth;

            clipRect = new Rectangle(nSegmentX, nSegmentY, nSegmentLength, nSegmentWidth);
            if (IndicatorColor.FillDirection == FillDirection.None)
            {
                graphics.FillRectangle(OffscreenGraphics.Instance.CreateSolidBrush(IndicatorColor.StartColor), clipRect);
            }
            else
            {
                graphics.FillRectangle(clipRect, IndicatorColor.StartColor, IndicatorColor.EndColor, IndicatorColor.FillDirection);
            }
        }

        private void DrawHorzIndicator(OffscreenGraphics graphics)
        {
            int nSegmentX;
            int nSegmentY;
            Rectangle clipRect;

            nSegmentX = Left + (int)Math.Round(m_IndicatorMargin.Left);
            nSegmentY = Top + (int)Math.Round(m_IndicatorMargin.Top);
            int nSegmentLength = Height - (int)Math.Round(m_IndicatorMargin.Top + m_IndicatorMargin.Bottom);
            int nSegmentWidth = SegmentLength;

            // Here the extent along the meter (the rectangle width) is SegmentLength. The cross
            // extent is the height between the top and bottom margins.
            clipRect = new Rectangle(nSegmentX, nSegmentY, nSegmentWidth, nSegmentLength);

            if (IndicatorColor.FillDirection == FillDirection.None)
            {
                graphics.FillRectangle(OffscreenGraphics.Instance.CreateSolidBrush(IndicatorColor.StartColor), clipRect);
            }
            else
            {
                graphics.FillRectangle(clipRect, IndicatorColor.StartColor, IndicatorColor.EndColor, IndicatorColor.FillDirection);
            }
        }

        private int SegmentLength
        {
            get
            {
                double width = 0.0d;
                if (Orientation == OrientationCF.Horizontal)
                {
                    width = this.Width - m_IndicatorMargin.Left - m_IndicatorMargin.Right;
                }
                else
                {
                    width = this.Height - m_IndicatorMargin.Top - m_IndicatorMargin.Bottom;
                }
                double retVal = 0.0d;
                // When Maximum equals Minimum the scale factor stays 0, which avoids a division by
                // zero, so the bar has zero length.
                if (Maximum != Minimum)
                {
                    retVal = width / (Maximum - Minimum);
                }
                // Example: Width 200 with 10-pixel left and right margins gives 180; with Minimum
                // 0, Maximum 100 and Value 25 that is 1.8 * 25 = 45 pixels.
                return (int)Math.Round(retVal * (Value - Minimum));
            }
        }
    }
}
