/*
 * Converts a stretch flag and a size into a MaxWidth or MaxHeight value. When stretching is on, it
 * yields UnsetValue so no maximum is imposed. Otherwise the parameter selects which property
 * receives values[1].
 */
namespace Peldevio.ApplicationFramework.Controls.Symbol
{
	using System;
	using System.Windows;
	using System.Windows.Data;

	public class StretchValueConverter : IMultiValueConverter
	{
		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
            bool stretchMode = (bool)values[0];
            double width = (double)values[1];
			// values[0] is the stretch flag and values[1] the size.
			if (stretchMode)
			{
				return DependencyProperty.UnsetValue;
			}

			// The parameter is compared by reference against the dependency property objects
			// themselves.
			if (parameter == FrameworkElement.MaxWidthProperty)
			{
				return Convert.ChangeType(width, targetType, culture);
			}

			if (parameter == FrameworkElement.MaxHeightProperty)
			{
				return Convert.ChangeType(width, targetType, culture);
			}

			return DependencyProperty.UnsetValue;
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only source-to-target conversion is supported.
			throw new NotImplementedException();
		}
	}
}
