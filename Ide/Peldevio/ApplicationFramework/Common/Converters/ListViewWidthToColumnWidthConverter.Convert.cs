using System;
using System.Globalization;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace Peldevio.ApplicationFramework.Common.Converters
{
    public partial class ListViewWidthToColumnWidthConverter
    {
        /// <summary>
        /// The column fills the list view: values[0] is the list view's width, values[1] the width
        /// the other columns take; the scrollbar allowance is left free. Never below zero.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(values[0] is double listViewWidth) || !(values[1] is double otherColumnsWidth))
            {
                // A width not yet laid out (UnsetValue) leaves the column as it is.
                return DependencyProperty.UnsetValue;
            }

            return Math.Max(0.0, listViewWidth - otherColumnsWidth - PARAM_1_SCROLLBAR_SIZE);
        }
    }
}
