/*
 * Converts an S-Meter element into a full CircularMeter whose arc angles come from its
 * "Rightwards" value. The inherited SetAdditionalProperties calls SetAppearance, which then adds
 * optional limit regions.
 */
#pragma warning disable 1591

using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	#region Class CircularMeterConverter
	/// <summary>
	/// InformationDesigner S-Meter object converter to control <see cref="CircularMeter"/>.
	/// </summary>
	[ElementConverter("GrAnaSMeter")]
	public class CircularMeterConverter : VUMeterConverter
	{
		#region Methods
		/// <summary>
		/// Set <see cref="CircularMeter"/> control appearance.
		/// </summary>
		protected override void SetAppearance()
		{
			CircularMeter.MeterAppearance = MeterAppearanceStyleOptions.Full;

			int directionRight = GetValueAsInt("Rightwards");

			// Integer division halves the value symmetrically about 90: for example, 180 gives
			// StartAngle 180 and EndAngle 0, while 45 gives 112 and 68.
			CircularMeter.StartAngle = directionRight / 2 + 90;
			CircularMeter.EndAngle = 90 - directionRight / 2;

			SetHighLowLimits();
		}

		/// <summary>
		/// Set limit parameters if any.
		/// </summary>
		private void SetHighLowLimits()
		{
			// Without FSLimit, the region bounds and colors stay as the control had them.
			if (false == GetValueAsBool("FSLimit"))
			{
				return;
			}

			double SLimit = GetValueAsDouble("SLimit");
			CircularMeter.LowRegionMaximum = SLimit;
			CircularMeter.MediumRegionMinimum = SLimit;

			// The regions tile Minimum to SLimit, SLimit to OverSLimit, and OverSLimit to Maximum.
			CircularMeter.HighRegionMaximum = CircularMeter.Maximum;
			double OverSLimit = GetValueAsDouble("OverSLimit");
			CircularMeter.MediumRegionMaximum = OverSLimit;
			CircularMeter.HighRegionMinimum = OverSLimit;

			// The medium and high regions share the OverSLimitColor brush color.
			CircularMeter.MediumRegionColor = new SolidColorBrush(GetColorFX("OverSLimitColor"));
			CircularMeter.LowRegionColor = new SolidColorBrush(GetColorFX("SLimitColor"));
			CircularMeter.HighRegionColor = new SolidColorBrush(GetColorFX("OverSLimitColor"));

			CircularMeter.LowRegionMinimum = CircularMeter.Minimum;
		}
		#endregion
	}
	#endregion
}
#pragma warning restore 1591
