using System;
using System.Globalization;
using System.Windows.Data;

namespace TransferGUI.Converters
{
	/// <summary>
	///     A <see cref="bool" /> inverter.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class InverseBooleanConverter : IValueConverter
	{
		/// <summary>
		/// Both directions share one method, since inverting twice restores the value.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertValue(value, targetType);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return ConvertValue(value, targetType);
		}

		/// <summary>
		/// Subclasses override this to widen the accepted target types.
		/// </summary>
		protected virtual object ConvertValue(object value, Type targetType)
		{
			// A missing target type throws, and any target other than bool is refused.
			if (targetType == null)
				throw new ArgumentNullException(nameof(targetType));

			if (targetType != typeof(bool))
				throw new InvalidOperationException("The target must be a boolean");

			// A null value gives false rather than throwing; a non-bool value throws on the cast.
			return value != null && !(bool)value;
		}
	}
}
