using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Converters
{
    /// <summary>
    /// Converter to change the ListView ColumnWidth relative to the ModelView Width
    /// Made for the inspector list view
    /// </summary>
    public partial class ListViewWidthToColumnWidthConverter : IMultiValueConverter
    {
        /// <summary>
        /// Scrollbar allowance, held as a constant so the column-width calculation has a fixed
        /// figure to subtract.
        /// </summary>
        const int PARAM_1_SCROLLBAR_SIZE = 10;
 
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        #region IMultiValueConverter Members

        object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Forwards to the Convert overload defined in the other part of this partial class, so
            // the width calculation lives in one place.
            return Convert(values, targetType, parameter, culture);
        }
        
        /// <summary>
        /// Nothing is pushed back to either source: both slots are UnsetValue, which WPF treats as
        /// "no value" and leaves the sources unchanged.
        /// </summary>
        object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The array has two slots, matching the two bound values this converter expects.
            object[] result = new object[2];
            result[0] = DependencyProperty.UnsetValue;
            result[1] = DependencyProperty.UnsetValue;
            return result;
        }

        #endregion
    }
}
