using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// This class returns automatically calculated font size.
    /// </summary>
    public static class FontSizeCalculationHelper
    {
        #region Public Methods

        /// <summary>
        /// Calculates the font size of the AutoFont.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="availableHeight">Height available for drawing.</param>
        /// <returns>Calculated font size.</returns>
        public static double CalculateFontSize(Control control, double availableHeight)
        {
            // Sizing uses the single character "0" as a sample, so only the line height matters
            // here, not any real text.
            return CalculateFontSize(control, "0", availableHeight);
        }

        /// <summary>
        /// Calculates the font size of the AutoFont.
        /// </summary>
        /// <param name="control">The associated <see cref="Control" />.</param>
        /// <param name="text">Text used for font size calculation.</param>
        /// <param name="availableHeight">Height available for drawing.</param>
        /// <returns>Calculated font size.</returns>
        public static double CalculateFontSize(Control control, string text, double availableHeight)
        {
            // A width of 0 is passed because only the height is used by the fitting loop.
            return CalculateFontSize(control, text, new Size(0, availableHeight));
        }

        /// <summary>
        /// Calculates the font size of the AutoFont.
        /// </summary>
        /// <param name="control">The associated <see cref="Control" />.</param>
        /// <param name="text">Text used for font size calculation.</param>
        /// <param name="availableSize">Size available for drawing.</param>
        /// <returns>Calculated font size.</returns>
        public static double CalculateFontSize(Control control, string text, Size availableSize)
        {
            // An empty or null text has nothing to measure, so the minimum size of 1 is returned.
            if (string.IsNullOrEmpty(text))
            {
                return 1;
            }

            FormattedText formattedText = null;
            const double incrementDecrementValue = 1;
            var typeface = new Typeface(control.FontFamily, control.FontStyle, control.FontWeight, control.FontStretch);
            double delta = double.MaxValue;
            double previousDelta = 0;
            double usedFontSize = 0;

            usedFontSize = control.FontSize;
            // Vertical padding is subtracted from the available height. For example, a height of
            // 30 with padding 2 and 2 leaves 26.
            double availableHeight = availableSize.Height - (control.Padding.Top + control.Padding.Bottom);

            formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                control.FlowDirection,
                typeface,
                control.FontSize,
                Brushes.Black,
                VisualTreeHelper.GetDpi(control).PixelsPerDip);

            // The loop moves the font size by 1 per step toward the available height. It stops
            // when the gap stops shrinking, reaches 0, or the size reaches 1.
            while (delta > 0)
            {
                previousDelta = delta;

                delta = System.Math.Abs(formattedText.Height - availableHeight);

                // The size is changed after the gap is measured, so when the loop stops because
                // the gap grew, the result can be one step past the best fit.
                if ((previousDelta <= delta) || (usedFontSize <= 1) || (delta == 0))
                {
                    break;
                }

                if (formattedText.Height >= availableHeight)
                {
                    usedFontSize -= 1;
                    formattedText.SetFontSize(usedFontSize);
                }
                else if (formattedText.Height <= availableHeight)
                {
                    formattedText.SetFontSize(usedFontSize += incrementDecrementValue);
                }
                else
                {
                    break;
                }
            }

            // The result is clamped so the font size is never below 1.
            if (usedFontSize < 1)
            {
                usedFontSize = 1;
            }

            return usedFontSize;
        }

        #endregion // Public Methods
    }
}
