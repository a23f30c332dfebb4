/*
 * Lets WPF bindings reach this class's own Convert overload through an explicit IValueConverter
 * implementation, so the interface method only forwards its arguments unchanged.
 */
namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts a <see cref="CornerRadius"/>'s properties individually to <see cref="CornerRadius"/> object.
    /// </summary>
    public partial class CornerRadiusDeltaConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The instance Convert overload does the actual work; the binding's target type,
            // parameter and culture all pass through as given.
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
