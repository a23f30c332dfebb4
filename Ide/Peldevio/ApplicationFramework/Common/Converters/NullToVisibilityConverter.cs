using System;
using System.Globalization;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// NullToVisibilityConverter.
    /// Changes the Visibility of bound property based on bound value being null or not.
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class NullToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Determines if the bound value passed in is null or not
        /// </summary>
        /// <param name="value">Bound value</param>
        /// <param name="targetType">Bound data type</param>
        /// <param name="parameter">Converter parameter to use</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only null collapses the element. Empty strings, zero and false all count as non-null
            // and stay Visible. Collapsed is used, not Hidden, so the element takes no layout
            // space.
            return value != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Throws a <see cref="NotImplementedException"/>
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns></returns>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse conversion is not supported; use this converter only in one-way bindings.
            throw new NotImplementedException();
        }

        #endregion
    }
}
