/*
 * Maps true to TextWrapping.Wrap and false to NoWrap when the target is TextWrapping; for other
 * targets it returns DependencyProperty.UnsetValue, so the binding falls back to its fallback or
 * default value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	public class WordWrapTextWrappingConverter : IValueConverter
	{
		#region IValueConverter Members

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType == typeof(TextWrapping))
			{
				return (bool)value ? TextWrapping.Wrap : TextWrapping.NoWrap;
			}
			return DependencyProperty.UnsetValue;
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		#endregion
	}
}
