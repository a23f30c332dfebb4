namespace Peldevio.ApplicationFramework.Controls.Layout
{
	/// <summary>
	/// Reads the values of the global settings.
	/// </summary>
	public static class DataConverter
	{
		/// <summary>
		/// The setting as a flag: a setting nothing has stored (null) is off.
		/// </summary>
		public static bool ToBoolean(object value)
		{
			return value != null && System.Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
