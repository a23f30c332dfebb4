namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// This <see cref="IMultiValueConverter"/> aggregates all margin values to a
    /// single <see cref="Thickness"/>-object.
    /// </summary>
    /// <seealso cref="IMultiValueConverter"/>
    public partial class MarginAggregatorConverter : IMultiValueConverter
    {
        /// <summary>
        /// The conversion itself is in the other part of this partial class. Only one-way binding
        /// is supported.
        /// </summary>
        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(values, targetType, parameter, culture);
        }

        /// <summary>
        /// Throws if a binding tries to write back, so bindings using this converter must be
        /// one-way.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
