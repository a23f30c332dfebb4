using System;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// ShortConverter.
    /// Used to convert short to string and vice versa.
    /// </summary>
    [ValueConversion(typeof(short), typeof(string))]
    public class ShortConverter : IntegerConverter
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
        protected override object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Narrows to short with Convert.ToInt16. It throws on values outside -32768..32767 or
            // on text that cannot be parsed, and null gives 0.
            return System.Convert.ToInt16(value);
        }
    }
}
