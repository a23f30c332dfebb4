/*
 * Maps true to Visible and false to Hidden, so the element is invisible but keeps its layout
 * space.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A converter class; Boolean to <see cref="Visibility.Hidden" />
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class BoolToHiddenConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (bool)value ? Visibility.Visible : Visibility.Hidden;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only Visible maps back to true; Collapsed and Hidden both give false.
			return (Visibility)value == Visibility.Visible;
		}
    }
}
