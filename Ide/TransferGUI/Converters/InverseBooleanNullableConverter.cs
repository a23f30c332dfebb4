/*
 * Inverts like its base class but also accepts a bool? target type.
 */
using System;

namespace TransferGUI.Converters
{
	/// <summary>
	///     An <see cref="Nullable{Boolean}" /> inverter.
	/// </summary>
	/// <seealso cref="System.Windows.Data.IValueConverter" />
	internal class InverseBooleanNullableConverter : InverseBooleanConverter
	{
		protected override object ConvertValue(object value, Type targetType)
		{
			if (targetType == null)
				throw new ArgumentNullException(nameof(targetType));

			if (targetType != typeof(bool) && targetType != typeof(bool?))
				throw new InvalidOperationException("The target must be a boolean");

			// A null value still gives false, not null, even for a bool? target.
			return value != null && !(bool)value;
        }
    }
}
