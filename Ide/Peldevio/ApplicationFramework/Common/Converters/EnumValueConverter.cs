/*
 * Maps a value of one enum type onto the member with the same name in another enum type, in either
 * binding direction. Any case it cannot map yields DependencyProperty.UnsetValue, so the binding
 * falls back instead of receiving a bad value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
    public class EnumValueConverter : IValueConverter
    {
        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType, object parameter, 
                                       System.Globalization.CultureInfo culture)
        {
            // An enum value is converted into the value of the target enum type that has the same name.
            // Anything else results in an unset value.
            if (value.GetType().IsEnum)
            {
                // A target type that is not an enum has no members to match, so the value is left
                // unset.
                if (targetType.IsEnum == false)
                {
                    return DependencyProperty.UnsetValue;
                }

                // Matching goes by member name, not by number: a source member Left becomes the
                // target's Left even if the two enums give it different numbers.
                string s = value.ToString();
                try
                {
                    return Enum.Parse(targetType, s);
                }
                catch
                {
                    // Enum.Parse throws when the target enum has no member of that name; the catch
                    // turns that into UnsetValue.
                    return DependencyProperty.UnsetValue;
                }
            }
            else
            {
                return DependencyProperty.UnsetValue;
            }
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, 
                                           System.Globalization.CultureInfo culture)
        {
            // The mapping is symmetric, so back-conversion reuses Convert with the source
            // property's enum type as the target.
            return ((IValueConverter)this).Convert(value, targetType, parameter, culture);
        }

        #endregion
    }
}
