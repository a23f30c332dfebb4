#pragma warning disable 1591

using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
	#region Class VUMeterConverter
	/// <summary>
	/// InformationDesigner VU-Meter object converter to control <see cref="CircularMeter"/>.
	/// </summary>
	[ElementConverter("GrAnaVU")]
	public class VUMeterConverter : MeterConverter
	{
		#region Methods
		/// <summary>
		/// Creates a new instance of type <see cref="CircularMeter"/> to represent this WindowsGraphicsElement.
		/// </summary>
		/// <returns>A <see cref="CircularMeter"/> control.</returns>
		protected override UIElement CreateControl()
		{
			return new CircularMeter();
		}

		/// <summary>
		/// Set the <see cref="CircularMeter"/> control specific properties.
		/// </summary>
		/// <param name="control">The <see cref="CircularMeter"/> control whose properties to set.</param>
		protected override void SetAdditionalProperties(UIElement control)
		{
			// Base properties are applied first so that the appearance settings below are written
			// last and take precedence.
			base.SetAdditionalProperties(control);
			SetClickThroughProperties(control);
			SetAppearance();
		}

		/// <summary>
		/// Set <see cref="CircularMeter"/> control appearance.
		/// </summary>
		protected virtual void SetAppearance()
		{
			// A 270 degree sweep centred on the top: -135 to 135 spans exactly 270 degrees.
			CircularMeter.MeterAppearance = MeterAppearanceStyleOptions.Circular270Degree;
			CircularMeter.StartAngle = -135;
			CircularMeter.EndAngle = 135;
		}
		#endregion

		#region Properties
		/// <summary>
		/// The converted <see cref="CircularMeter"/> control.
		/// </summary>
		protected CircularMeter CircularMeter
		{
			get
			{
				// Valid only after the control has been converted; the cast assumes CreateControl
				// returned a CircularMeter.
				return ((CircularMeter)ConvertedControl);
			}
		}
		#endregion

		#region Methods: Helpers
		/// <summary>
		/// Gets a brush that is used for indicator fill.
		/// </summary>
		/// <returns>Indicator fill brush.</returns>
		protected override Brush GetIndicatorBrush()
		{
			// The indicator colour is taken from the imported element's first pen colour.
			return new SolidColorBrush(GetColorFX("FirstPen"));
		}
		#endregion
	}
	#endregion
}
