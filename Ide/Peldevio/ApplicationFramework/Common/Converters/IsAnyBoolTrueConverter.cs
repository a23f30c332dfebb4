/*
 * Combines the values of a multi-binding into one bool that is true when any of them is true, and
 * it works one way only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
   public class IsAnyBoolTrueConverter : IMultiValueConverter
   {
      #region IMultiValueConverter Members

      public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         // An empty value set counts as true.
         if (!values.Any())
         {
            return true;
         }
         // Only the values that TryCast yields as bool take part in the test.
         return values.TryCast<bool>().Any(a => a);
      }

      public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
      #endregion
   }
}
