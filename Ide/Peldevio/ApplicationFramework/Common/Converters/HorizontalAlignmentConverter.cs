namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Converts a <see cref="HorizontalAlignment"/> into a <see cref="TextAlignment"/>.
    /// </summary>
    public class HorizontalAlignmentConverter : IValueConverter
    {
        /// <summary>
        /// Converts from <see cref="HorizontalAlignment"/> to <see cref="TextAlignment"/>.
        /// </summary>
        /// <param name="value">Expected to be a <see cref="HorizontalAlignment"/>.</param>
        /// <param name="targetType">Expected typeof <see cref="TextAlignment"/></param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">ignored</param>
        /// <returns>value will be set to unset if text alignment cannot be determined from the <see cref="HorizontalAlignment"/></returns>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The target type must be exactly TextAlignment, otherwise nothing is set.
            if(targetType != typeof(TextAlignment))
            {
                return DependencyProperty.UnsetValue;   
            }

            // Only an exact HorizontalAlignment is accepted, so a boxed int with the same value is
            // rejected.
            if(value == null || value.GetType() != typeof(HorizontalAlignment))
            {
                return DependencyProperty.UnsetValue;   
            }

            HorizontalAlignment textAlignment = (HorizontalAlignment)value;
            switch(textAlignment)
            {
                case HorizontalAlignment.Center:
                {
                    return TextAlignment.Center;
                }
                
                case HorizontalAlignment.Left:
                {
                    return TextAlignment.Left;
                }
                
                case HorizontalAlignment.Right:
                {
                    return TextAlignment.Right;
                }
                
                // Stretch has no direct text counterpart and is treated as Justify, which keeps
                // the mapping reversible.
                case HorizontalAlignment.Stretch:
                {
                    return TextAlignment.Justify;
                }
                
                // Reached only for values outside the defined enum members.
                default:
                {
                    return DependencyProperty.UnsetValue;
                }
            }
        }

        /// <summary>
        /// Converts from <see cref="TextAlignment"/> to <see cref="HorizontalAlignment"/>.
        /// </summary>
        /// <param name="value">Expected to be a <see cref="TextAlignment"/>.</param>
        /// <param name="targetType">Expected typeof <see cref="HorizontalAlignment"/>.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>value will be set to unset if horizontal alignment cannot be determined from the <see cref="TextAlignment"/></returns>
        protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is the inverse of Convert. Every TextAlignment member maps back to the
            // HorizontalAlignment that produces it.
            if(targetType != typeof(HorizontalAlignment))
            {
                return DependencyProperty.UnsetValue;
            }

            if(value == null || value.GetType() != typeof(TextAlignment))
            {
                return DependencyProperty.UnsetValue;
            }

            TextAlignment textAlignment = (TextAlignment)value;
            switch (textAlignment)
            {
                case TextAlignment.Center:
                    {
                        return HorizontalAlignment.Center;
                    }
                // Justify returns to Stretch, matching the forward mapping.
                case TextAlignment.Justify:
                    {
                        return HorizontalAlignment.Stretch;
                    }
                case TextAlignment.Left:
                    {
                        return HorizontalAlignment.Left;
                    }
                case TextAlignment.Right:
                    {
                        return HorizontalAlignment.Right;
                    }
                
                // Reached for undefined numeric enum values.
                default:
                {
                    return DependencyProperty.UnsetValue;
                }
            }
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.ConvertBack(value, targetType, parameter, culture);
        }
    }
}
