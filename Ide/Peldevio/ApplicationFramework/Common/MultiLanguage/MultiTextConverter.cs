namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
   using System;
   using System.ComponentModel;
   using System.Collections;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Windows;
   using System.Windows.Data;

   /// <summary>
   /// Multi value converter that combines the bound string values into a list of the target type.
   /// </summary>
   public class MultiTextConverter : IMultiValueConverter
   {
      /// <summary>
      /// Converts the source to the target.
      /// </summary>
      /// <param name="values">The source.</param>
      /// <param name="targetType">Type of the target.</param>
      /// <param name="parameter">The parameter.</param>
      /// <param name="culture">The culture.</param>
      /// <returns>the source</returns>
      object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
      {
         //// Only works if the target type is a list of strings
         while (typeof(BindingList<string>).IsAssignableFrom(targetType))
         {
            // The target type is created with its parameterless constructor and filled in binding
            // order.
            var result = Activator.CreateInstance(targetType) as IList;

            for (int i = 0; i < values.Length; ++i)
            {
               // Non-string values are added as null, so the result always has one entry per bound
               // value.
               result.Add(values[i] as string);
            }

            //// Should be of IList of string type
            return result;
         }

         // Any target type that cannot take a BindingList of strings gets no value from this
         // converter.
         return DependencyProperty.UnsetValue;
      }

      /// <summary>
      /// Converts the target to sources.
      /// </summary>
      /// <param name="value">The value.</param>
      /// <param name="targetTypes">The target types.</param>
      /// <param name="parameter">The parameter.</param>
      /// <param name="culture">The culture.</param>
      /// <returns></returns>
      object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
      {
         // Changes made to the list are not pushed back to the sources.
         return new object[1] { Binding.DoNothing };
      }
   }
}
