using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// Writes a time stamp (first value) with a date/time pattern (second value); without a pattern
    /// the culture's general format is used.
    /// </summary>
    public class DateTimeToStringWithDateTimePatternConverter : IMultiValueConverter
    {
        /// <summary>
        /// Anything but a <see cref="DateTime"/> as first value gives an empty text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0 || !(values[0] is DateTime))
            {
                return string.Empty;
            }

            DateTime timestamp = (DateTime)values[0];
            string pattern = values.Length > 1 ? values[1] as string : null;
            return string.IsNullOrEmpty(pattern) ? timestamp.ToString(culture) : timestamp.ToString(pattern, culture);
        }

        /// <summary>
        /// The text is not read back.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { DependencyProperty.UnsetValue, DependencyProperty.UnsetValue };
        }
    }
}
