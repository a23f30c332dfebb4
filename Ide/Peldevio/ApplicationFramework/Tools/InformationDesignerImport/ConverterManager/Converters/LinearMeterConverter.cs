/*
 * Creates a LinearMeter for GrAnaBar elements. After the meter base properties are applied, it
 * makes the meter click-through, sets scale visibility from Scale, gives Transparent the same
 * value, and applies AnalogBarStyle.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using Peldevio.ApplicationFramework.Controls.Controls;
    using System.Windows;

    [ElementConverterAttribute("GrAnaBar")]
    public class LinearMeterConverter : MeterConverter
    {
        protected override UIElement CreateControl()
        {
            return new LinearMeter();
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);

            SetClickThroughProperties(control);

            LinearMeter linearMeter = (LinearMeter)control;
            linearMeter.ScaleVisible = GetValueAsVisibility("Scale");
            linearMeter.Transparent = linearMeter.ScaleVisible;
            linearMeter.StyleName = "AnalogBarStyle";
        }
    }
}
