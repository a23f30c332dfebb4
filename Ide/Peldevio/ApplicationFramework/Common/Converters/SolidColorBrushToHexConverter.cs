/*
 * Converts between a SolidColorBrush and a six-digit uppercase hex string in RRGGBB order,
 * dropping alpha on the way out and giving an opaque brush on the way back.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	/// <summary>
	/// converts a SolidColorBrush a to hexadecimal representation
	/// </summary>
	[ValueConversion(typeof(SolidColorBrush), typeof(string))]
	public class SolidColorBrushToHexConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type typeTarget, object param, CultureInfo culture)
		{
			var color = value as SolidColorBrush;
			// A null or non-brush value yields an empty string rather than an error.
			if (color == null)
				return string.Empty;

			// For example, a color of R 255, G 128, B 0 becomes "FF8000".
			var builder = new StringBuilder();

			// convert to hex string, skip alpha channel
			builder.Append(color.Color.R.ToString("X2"));
			builder.Append(color.Color.G.ToString("X2"));
			builder.Append(color.Color.B.ToString("X2"));

			return builder.ToString();
		}

		public object ConvertBack(object value, Type typeTarget, object param, CultureInfo culture)
		{

			var hex = (string)value;

			// Any length but six is ignored with Binding.DoNothing, leaving the source unchanged;
			// "#FF8000" has seven characters and is dropped.
			if (hex == null || hex.Length != 6)
				return Binding.DoNothing;

			var rgb = new byte[3];
			try
			{
				rgb[0] = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
				rgb[1] = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
				rgb[2] = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);

				return new SolidColorBrush(Color.FromRgb(rgb[0], rgb[1], rgb[2]));
			}
			catch
			{
				// A pair such as "GG" makes byte.Parse throw, and the value is ignored the same
				// way.
				return Binding.DoNothing;
			}
		}

		#endregion
	}
}
