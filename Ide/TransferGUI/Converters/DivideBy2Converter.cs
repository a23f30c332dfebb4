using System;
using System.Globalization;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A converter class which divides the incoming value by two
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class DivideBy2Converter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Throws unless value is a boxed double, e.g. 120.0 gives 60.0.
			return (double)value / 2;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (double)value * 2;
		}
    }
}
