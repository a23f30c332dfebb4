using System;
using System.Globalization;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A converter class; Boolean to 2 if true, otherwise 0
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class BoolToZIndexConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Result is a boxed int, suitable for Panel.ZIndex.
			return (bool)value ? 2 : 0;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only exactly 2 converts back to true.
			return (int)value == 2;
		}
    }
}
