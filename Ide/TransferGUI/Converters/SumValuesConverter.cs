/*
 * Adds up the bound values of a multi-binding.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	internal class SumValuesConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// OfType skips every non-double item, such as unset values or boxed ints, so {10.0,
			// "x", 5.0} gives 15.0, and no doubles gives 0.
			return values.OfType<double>().Sum();
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
        }
    }
}
