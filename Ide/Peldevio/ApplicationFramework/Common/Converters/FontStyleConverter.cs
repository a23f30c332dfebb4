/*
 * Converts between a FontStyle and the nullable bool of a checkable control, so a toggle can show
 * and set italic text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
   public partial class FontStyleConverter : IValueConverter
   {
      protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Only bool? targets are served, and any other target, or a null value, gets null.
         if (targetType != typeof(Nullable<bool>))
            return null;
         if (value == null)
            return null;

         // Only Italic maps to true, so Normal and Oblique both give false.
         return (FontStyle)value == FontStyles.Italic;
      }

      /// <summary>
      /// Checked gives Italic, unchecked Normal; anything else leaves the source unchanged.
      /// </summary>
      protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (!(value is bool isItalic))
            return DependencyProperty.UnsetValue;

         return isItalic ? FontStyles.Italic : FontStyles.Normal;
      }

      #region IValueConverter Members

      /// <summary>
      /// The interface methods forward to the protected virtual overloads so that subclasses can
      /// change the mapping.
      /// </summary>
      object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return Convert(value, targetType, parameter, culture);
      }

      object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         return ConvertBack(value, targetType, parameter, culture);
      }

      #endregion
   }
}
