using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// NumberToStringConverter.
    /// Used to convert number to string and vice versa.
    /// </summary>
    [ValueConversion(typeof(string), typeof(double))]
    public class NumberToStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Explicit interface members forward to the protected virtual methods so subclasses can
        /// change the conversion.
        /// </summary>
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Forwards to ConvertBack, which parses only into double or int.
        /// </summary>
        object IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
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
        protected virtual object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // Convert.ToString uses the current thread culture and returns an empty string for
            // null.
            return System.Convert.ToString(value);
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
        protected virtual object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            // If its Binding target is string
            if (!(value is string stringValue))
                return DependencyProperty.UnsetValue;

            // Only double and int targets are parsed; any other target type falls through to
            // UnsetValue.
            if (targetType == typeof(double))
            {
                // TryParse uses the current culture, not the binding culture, so "1,5" parses
                // differently depending on the thread locale.
                if (double.TryParse(stringValue, out var d))
                    return d;
            }
            else if (targetType == typeof(int))
            {
                // Text with a decimal part, such as "3.0", fails int parsing and leaves the source
                // unchanged.
                if (int.TryParse(stringValue, out var i))
                    return i;
            }

            // Returning UnsetValue on a failed parse tells WPF to skip the update, so the source
            // keeps its last valid value.
            return DependencyProperty.UnsetValue;
        }
        #endregion
    }

    /// <summary>
    /// Used to display only a portion of a string on the UI
    /// This converter takes a string as an input and a integer (supplied by Converter Parameter)
    /// The converter will implement some string manipulations on the first "N" characters of the input string  
    /// where "N" is the length supplied by the Converter Parameter
    /// This is done by Taking a left portion of the string (ceiling to the nearest whitespace character) of length "N"
    /// Stripping the unwanted right part of the string 
    /// and then appending the supplied text if the input string is longer than "N" 
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class StringLeftConverter : IValueConverter
    {
        /// <summary>
        /// ConverterParameter default value
        /// </summary>
        private int _defaultConverterParameterValue = 10;

        /// <summary>
        /// Text to append after the stripped string
        /// </summary>
        public static string TextToAddAfterStrippedString = "... [CLICK HERE TO VIEW FULL TEXT]";

        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null shows as an empty string rather than as the text "null" or nothing.
            if (value == null)
                return String.Empty;

            // The parameter is read through ToString, so both an int and a string such as "25" are
            // accepted.
            int maxLength = _defaultConverterParameterValue;
            if (parameter != null)
            {
                // The parsed length applies to this call only; a failed parse keeps the default.
                if (Int32.TryParse(parameter.ToString(), out var parsedLength))
                    maxLength = parsedLength;
            }

            // Strings no longer than the limit are shown whole, with no suffix.
            if (value.ToString().Length > maxLength)
            {
                // Example: with a limit of 10, "Hello wonderful world" becomes the left part from
                // TakeLeft plus the static suffix. The suffix is shared by every instance.
                return String.Format("{0}{1}", (value.ToString().TakeLeft(maxLength)),
                                                TextToAddAfterStrippedString);
            }
            
            // Non-string values are shown through their ToString.
            return value.ToString();
        }

        /// <summary>
        /// The reverse direction always throws, so bind one-way only.
        /// </summary>
        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {   
           throw new NotImplementedException("One way binding not supported");
        }
        #endregion
    }
}
