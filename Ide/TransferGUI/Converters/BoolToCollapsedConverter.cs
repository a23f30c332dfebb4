/*
 * Maps true to Visible and false to Collapsed, so the element gives up its layout space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A converter class; Boolean to <see cref="Visibility.Collapsed" />
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class BoolToCollapsedConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A null or non-bool value fails the unboxing cast and throws.
			return (bool)value ? Visibility.Visible : Visibility.Collapsed;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only Visible maps back to true; Hidden and Collapsed both give false.
			return (Visibility)value == Visibility.Visible;
		}
    }
}
