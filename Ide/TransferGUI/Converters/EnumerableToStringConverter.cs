/*
 * Joins a sequence of strings into one text, one item per line, for display only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	internal class EnumerableToStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a string target is accepted; any other target type throws.
			if (targetType != typeof(string))
				throw new InvalidOperationException("Can only convert IEnumerable<string> to string.");

			// A null value gives null; for example ["a", "b"] becomes "a", a newline, then "b".
			return value == null ? null : string.Join(Environment.NewLine, ((System.Collections.Generic.IEnumerable<string>)value).ToArray());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
        }
    }
}
