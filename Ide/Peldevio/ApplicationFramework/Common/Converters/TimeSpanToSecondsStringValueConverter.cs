using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// A TimeSpan to seconds string <see cref="IValueConverter"/>
    /// </summary>
    [ValueConversion(typeof(short),typeof(string))]
    public partial class TimeSpanToSecondsStringValueConverter : IValueConverter
    {
        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        protected virtual object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only text input is parsed; anything else leaves the source unchanged.
            if (!(value is string stringValue))
                return DependencyProperty.UnsetValue;

            // Only a TimeSpan target is handled, even though the attribute declares short.
            if (targetType == typeof(TimeSpan))
            {
                // Parses with the binding culture and NumberStyles.Float, so fractions and
                // exponents are accepted. Example: "1.5" in an invariant culture becomes 1.5 s.
                if (double.TryParse(stringValue, NumberStyles.Float, culture, out var valueDecimal))
                {
                    // FromSeconds throws OverflowException for values beyond the TimeSpan range
                    // and ArgumentException for NaN.
                    return TimeSpan.FromSeconds(valueDecimal);
                }
            }

            // Text that fails to parse gives UnsetValue, so the bound TimeSpan keeps its previous
            // value.
            return DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Writes a TimeSpan as its total seconds in the binding culture; other values give
        /// UnsetValue.
        /// </summary>
        protected virtual object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is TimeSpan timeSpan))
                return DependencyProperty.UnsetValue;

            return timeSpan.TotalSeconds.ToString(culture);
        }

        #region IValueConverter Members
        /// <summary>
        /// Forwards to the Convert defined in another part of this partial class.
        /// </summary>
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }
        #endregion
    }
}
