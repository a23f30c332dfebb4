/*
 * Widens a bound number to double for double-typed targets and converts the returned value back to
 * Int32.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
   public class IntegerConverter : IValueConverter
   {
      protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Targets of any type other than double receive the value unchanged.
         if (targetType != typeof(double))
         {
            return value;
         }

         return System.Convert.ToDouble(value);
      }

      protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         // Convert.ToInt32 rounds a double to the nearest integer, with ties going to the even
         // one: 2.5 gives 2, 3.5 gives 4, and 2.6 gives 3.
         return System.Convert.ToInt32(value);
      }

      #region IValueConverter Members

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
