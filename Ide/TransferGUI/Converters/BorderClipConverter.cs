using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A multi-value converter for border clipping.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IMultiValueConverter" />
	public partial class BorderClipConverter : IMultiValueConverter
	{
		/// <summary>
		/// Conversion runs one way only.
		/// </summary>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
        }
    }
}
