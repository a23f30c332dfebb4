/*
 * Builds a Thickness from four bound values, taken in the left, top, right, bottom order of the
 * Thickness constructor, and returns null for any other target type or value count.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	public class ThicknessFromValuesConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Members

		protected virtual object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (targetType == typeof(Thickness))
			{
				if (values == null || values.Length != 4)
					return null;

				// Each value is unboxed as double, so an int or string in the array throws
				// InvalidCastException.
				return new Thickness(
						(double)values.GetValue(0),
						(double)values.GetValue(1),
						(double)values.GetValue(2),
						(double)values.GetValue(3));
			}
			return null;
		}

		object IMultiValueConverter.Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			return this.Convert(values, targetType, parameter, culture);
		}

		object[] IMultiValueConverter.ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
