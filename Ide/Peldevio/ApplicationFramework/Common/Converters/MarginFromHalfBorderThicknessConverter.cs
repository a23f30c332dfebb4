/*
 * Halves every side of a Thickness, giving a margin equal to half a border's width for one-way
 * bindings; the explicit interface method forwards to the overridable Convert.
 */
namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class MarginFromHalfBorderThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Converts from <see cref="Thickness"/> to a <see cref="Thickness"/> with each side divided by two.
        /// </summary>
        /// <param name="value">Expected to be a <see cref="Thickness"/>.</param>
        /// <param name="targetType">Expected typeof <see cref="Thickness"/></param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">ignored</param>
        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any target type other than Thickness yields null rather than a Thickness.
            if (targetType != typeof(Thickness))
            {
                return null;
            }

            // A null value also yields null.
            if (value == null)
            {
                return null;
            }

            // The value must be a boxed Thickness; any other type makes the unboxing cast throw.
            Thickness borderThickness = (Thickness)value;

            // Each side is handled alone; example: a border of 4, 2, 0, 6 gives a margin of 2, 1,
            // 0, 3.
            double left = borderThickness.Left;
            if (left != 0)
            {
                left /= 2;
            }

            double top = borderThickness.Top;
            if (top != 0)
            {
                top /= 2;
            }
            
            double right = borderThickness.Right;
            if (right != 0)
            {
                right /= 2;
            }
            
            double bottom = borderThickness.Bottom;
            if (bottom != 0)
            {
                bottom /= 2;
            }

            // Sides are passed in Thickness constructor order: left, top, right, bottom.
            return new Thickness(left, top, right, bottom);
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
