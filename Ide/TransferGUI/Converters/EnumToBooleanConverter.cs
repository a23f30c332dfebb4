/*
 * Turns a bound value into a check state by comparing it with the converter parameter.
 */
using System;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     Compares an input value with converter value
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class EnumToBooleanConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Throws when the bound value is null, since Equals is called on it.
			return value.Equals(parameter);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A false value returns Binding.DoNothing, so only a checked control writes its
			// parameter back to the source.
			return value.Equals(true) ? parameter : Binding.DoNothing;
		}
    }
}
