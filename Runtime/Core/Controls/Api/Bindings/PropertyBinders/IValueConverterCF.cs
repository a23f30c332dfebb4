using System;
using System.Globalization;

namespace Core.Controls.Api.Bindings.PropertyBinders
{
    /// <summary>
    /// One-way counterpart of a value converter that has only Convert, with no convert-back path.
    /// </summary>
    public interface IValueConverterCF
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.
        /// </returns>
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
    }
}
