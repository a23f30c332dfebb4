/*
 * Binds several checkable controls to one enum property. Each control passes a member name as
 * ConverterParameter, Convert reports whether the bound value equals that member, and ConvertBack
 * turns a check into that member.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
   public class EnumToBoolValueConverter : IValueConverter
   {
      #region Implementation of IValueConverter

      public Type Type
      {
         get
         {
            return _type;
         }
         set
         {
            if (!value.IsEnum)
            {
               throw new ArgumentException(null);
            }

            _type = value;
         }
      }

      object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (value == null)
         {
            return DependencyProperty.UnsetValue;
         }

         var enumValue = parameter as string;
         if (string.IsNullOrEmpty(enumValue))
         {
            return DependencyProperty.UnsetValue;
         }

         // A value outside the enum's defined members, such as an integer cast to the enum, yields
         // UnsetValue before any parsing.
         if (!Enum.IsDefined(value.GetType(), value))
         {
            return DependencyProperty.UnsetValue;
         }

         // The parameter is parsed into the value's runtime type. For example, with the value
         // Mode.Edit, the parameter "Edit" gives true and "View" gives false.
         var enumParameter = Enum.Parse(value.GetType(), enumValue);

         return enumParameter.Equals(value) ? true : (object)false;
      }

      object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         var boolValue = (bool)value;
         // Unchecking returns Binding.DoNothing, so only the control that becomes checked writes a value back.
         if (!boolValue)
         {
            return Binding.DoNothing;
         }

         var parameterString = parameter as string;
         if (string.IsNullOrEmpty(parameterString))
         {
            return DependencyProperty.UnsetValue;
         }

         // The binding's target type is used only when Type is unset, so a set Type takes
         // precedence over it.
         if (Type == null)
         {
            return Enum.Parse(targetType, parameterString);
         }

         return Enum.Parse(Type, parameterString);
      }

      #endregion

      #region Private Members

      private Type _type;

      #endregion
   }
}
