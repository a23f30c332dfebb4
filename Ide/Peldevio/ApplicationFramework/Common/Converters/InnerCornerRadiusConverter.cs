namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// This <see cref="InnerCornerRadiusConverter"/> aggregates all corner radius values to a
    /// single <see cref="CornerRadius"/>-object.
    /// </summary>
    /// <seealso cref="IMultiValueConverter"/>
    public class InnerCornerRadiusConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts from an array of <see cref="Thickness"/> and <see cref="CornerRadius"/> into a new <see cref="CornerRadius"/>.
        /// </summary>
        /// <param name="values">
        /// Value should be a <see cref="Thickness"/> expressing margins first, followed by <see cref="CornerRadius"/>.
        /// </param>
        /// <param name="targetType">expected to be <see cref="CornerRadius"/></param>
        /// <param name="parameter">ignored</param>
        /// <param name="culture">ignored</param>
        /// <returns>A new <see cref="CornerRadius"/> object with corner radiuses calculated, value will be null if corner radiuses cannot be calculated.</returns>
        protected virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null instead of throwing for a wrong target type, a null array or an array
            // without exactly two values.
            if(targetType != typeof(CornerRadius))
            {
                return null;
            }

            if (values == null)
            {
                return null;
            }

            if (values.Length != 2)
            {
                return null;
            }

            // Order matters: values[0] must be the margin Thickness and values[1] the outer
            // CornerRadius. Other types return null.
            if (!(values[0] is Thickness) || !(values[1] is CornerRadius))
            {
                return null;
            }

            Thickness margins = (Thickness)values[0];
            CornerRadius cornerRadius = (CornerRadius)values[1];
            // Each corner shrinks by the mean of its two adjacent margins, for example 10 - (4 +
            // 6) / 2 = 5.
            double topLeft = cornerRadius.TopLeft - (margins.Top + margins.Left) / 2;
            // Clamped at zero, because a negative corner radius is not meaningful.
            if (topLeft < 0)
            {
                topLeft = 0;
            }

            double topRight = cornerRadius.TopRight - (margins.Top + margins.Right) / 2;
            if (topRight < 0)
            {
                topRight = 0;
            }

            double bottomRight = cornerRadius.BottomRight - (margins.Bottom + margins.Right) / 2;
            if (bottomRight < 0)
            {
                bottomRight = 0;
            }

            double bottomLeft = cornerRadius.BottomLeft - (margins.Bottom + margins.Left) / 2;
            if (bottomLeft < 0)
            {
                bottomLeft = 0;
            }

            return new CornerRadius(topLeft, topRight, bottomRight, bottomLeft);
        }

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(values, targetType, parameter, culture);
        }

        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
