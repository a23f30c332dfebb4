/*
 * Turns a boxed DateTime into its ToString text and passes any other value through as is;
 * converting back returns the value untouched.
 */
namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class DateTimeToStringConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString here uses the current thread culture rather than the culture argument.
            return value is DateTime ? value.ToString() : value;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }
}
