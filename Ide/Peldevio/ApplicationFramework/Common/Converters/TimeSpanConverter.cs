using System;
using System.Globalization;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	/// <summary>
	/// This converter converts a timespan to double for databinding in a peldevio timer
	/// </summary>
	public class TimeSpanConverter : IValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Converts a timespan to a double value in seconds
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType">a double</param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>a double of seconds</returns>
		protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Both the target type and the value type must match, otherwise null is returned, for
			// example when binding to a nullable double.
			if (targetType == typeof(double))
				if (value is TimeSpan)
				{
					TimeSpan span = (TimeSpan)value;
					// Fractions are kept, so 1.5 seconds gives 1.5 rather than a rounded value.
					return span.TotalSeconds;
				}

			return null;
		}

		/// <summary>
		/// converts from time span (double) to a timespan
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType">the TimeSpan type</param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>a timespan value</returns>
		protected virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The nested ifs mean a boxed int or a string from the target falls through to null.
			// Only a boxed double is converted back.
			if (targetType == typeof(TimeSpan))
				if (value is double)
					return TimeSpan.FromSeconds((double)value);

			return null;
		}

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.Convert(value, targetType, parameter, culture);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.ConvertBack(value, targetType, parameter, culture);
		}

		#endregion
	}
}
