using System;
using System.Windows;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// NullToUnsetValueConverter. Returns <see cref="DependencyProperty.UnsetValue"/> if the
    /// supplied value is null.
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class NullToUnsetValueConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Explicit interface members forward to the protected virtual methods so that subclasses
        /// can override the conversion.
        /// </summary>
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Calls the protected overload; an override in a subclass is picked up here.
            return Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Same forwarding as Convert; the base ConvertBack throws, so only a subclass override
        /// makes two-way binding work.
        /// </summary>
        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        protected virtual object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source yields UnsetValue rather than null, so the target property falls back
            // to its default or FallbackValue instead of being set to null.
            if (value == null)
                return DependencyProperty.UnsetValue;

            // Any non-null value passes through unchanged, whatever its type.
            return value;
        }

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
            // This throws, so the converter suits one-way bindings unless a subclass overrides
            // ConvertBack.
            throw new NotImplementedException();
        }
        #endregion
    }
}
