using System;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// OpacityValueConverter.
    /// Used to convert opacity value into int which represents opcaity level
    /// </summary>
    [ValueConversion(typeof(double), typeof(int?))]
    public class OpacityValueConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Explicit interface members forward to the protected and private methods below.
        /// </summary>
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Calls the protected virtual overload, so a subclass override applies.
            return Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Forwards to the private ConvertBack, which subclasses cannot override.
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
            // Only double or int targets are served; any other target type receives null.
            if (!(targetType == typeof(double) || targetType == typeof(int)))
                return null;

            // Maps opacity 0..1 to a 0..100 level, rounded to a whole number and returned as the
            // target type. Example: 0.456 becomes 46.
            if (value is double opacity)
                return targetType == typeof(int) ? (object)(int)Math.Round(opacity * 100) : Math.Round(opacity * 100);

            // Non-double sources, including null or a boxed int, also give null.
            return null;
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

        private object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToDouble(value) / 100;
        }
        #endregion
    }
}
