using System;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// DecorationUnderlineConverter
    /// Implements Null Binding pattern to convert UnderLine value into NULL and vice versa.
    /// This way, the TextDecorastions can be controlled with boolean value.
    /// </summary>
    [ValueConversion(typeof(TextDecorationCollection),typeof(bool?))]
    public partial class TextDecorationsConverter : IValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Explicit interface members forward to the protected methods so subclasses can override
        /// them.
        /// </summary>
        object IValueConverter.Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Forwards to ConvertBack, which lives in another part of this partial class.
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
        /// <summary>
        /// Checked gives an underline, unchecked no decoration; anything else leaves the source
        /// unchanged.
        /// </summary>
        protected virtual object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool isUnderlined))
                return DependencyProperty.UnsetValue;

            return isUnderlined ? TextDecorations.Underline : new TextDecorationCollection();
        }

        protected virtual object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a bool? target is served; other targets receive null.
            if (targetType != typeof(bool?))
                return null;

            // Only the first decoration is checked, so a collection whose first entry is a
            // strikethrough reads as false even if an underline follows it.
            if (value is TextDecorationCollection textDecorations && textDecorations != null)
                return textDecorations.Count > 0 ? textDecorations[0].Location == TextDecorationLocation.Underline : new Nullable<bool>(false);

            // Null or a value of another type reads as "not underlined", never as null.
            return new Nullable<bool>(false);
        }
        #endregion
    }
}
