namespace Peldevio.ApplicationFramework.Controls
{
	/// <summary>
	/// Fixed limits the controls choose their layout by.
	/// </summary>
	internal static class ControlsDefinitions
	{
		/// <summary>
		/// Touch terminals whose item height scale factor (the terminal's PercentageHeight) reaches
		/// this show the alarms' date and time column.
		/// </summary>
		public const double AlarmViewerFXShowDateTimeHeightScaleThreshold = 1.0;

		/// <summary>
		/// Key panels whose screen is wider than this (pixels) show the alarms' date and time column.
		/// </summary>
		public const double AlarmViewerFXShowDateTimeWidthThreshold = 640;
	}
}
