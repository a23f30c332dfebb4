using System;
using System.Globalization;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Common.Converters
{
	#region using

	#endregion

	public partial class ValueAdderConverter : IValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Diff is used by the rest of this partial class. Its setter skips assignment when the
		/// value is unchanged.
		/// </summary>
		private int _diff;

		/// <summary>
		/// The value to add from an int.
		/// </summary>
		public int Diff
		{
			get
			{
				return this._diff;
			}
			set
			{
				if (this._diff == value)
					return;

				this._diff = value;
			}
		}

		/// <summary>
		/// Adds <see cref="Diff"/> to a whole-number value; other values pass unchanged.
		/// </summary>
		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value is int intValue ? intValue + this.Diff : value;
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Returns the target value as-is, so any offset applied in the forward direction is
			// not subtracted here.
			return value;
		}

		#endregion
	}
}
