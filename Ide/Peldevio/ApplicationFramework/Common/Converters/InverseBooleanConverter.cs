/*
 * Negates a boolean in both binding directions, returning a plain or nullable bool depending on
 * the requested target type.
 */
namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both directions use the same negation, so a two-way binding round-trips: true shows
            // as false and false is written back as true.
            return Convert(value, targetType);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType);
        }

        private static object Convert(object value, Type targetType)
        {
            // For nullable boolean types, toggle the value.
            if (targetType == typeof(bool?))
            {
                // The value must be a boxed bool; null or any other type makes the unboxing cast
                // throw.
                return (bool?)!(bool)value;
            }
            
            // For other types of boolean, simply return the toggled plain value.
            if (targetType == typeof(bool))
            {
                return !(bool)value;
            }
            
            // Targets other than bool and bool? are rejected.
            throw new InvalidOperationException("The target must be a boolean");
        }
    }
}
