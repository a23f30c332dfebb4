/*
 * Converts "GrDigFill" elements into the base ellipse and gives its stroke a two-state colour.
 * Input value 1 shows the on colour, 4 shows the off colour, and any other value shows red. On a
 * monochrome source panel, on is white and off is gray or black depending on the ONCLR_OL value.
 * Otherwise both colours come from FILLCLR and FILLCLR2, decoded as inverted 888-bit colours.
 */
using System.Windows;
using System.Windows.Shapes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.FillConverters
{
	[ElementConverter("GrDigFill")]
	internal class DigitalFillConverter : FillConverterBase
	{
        /// <summary>
        /// The exact ONCLR_OL text that selects a gray off colour instead of black.
        /// </summary>
        private const string GrayOffStateValue = "OFF_STATE_VALUE";

		protected override string KeyPrefix
		{
			get { return "GrDigFill"; }
		}

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            ApplyColorMapDynamic();
        }

        private void ApplyColorMapDynamic()
        {
            var binding = new BrushDynamicsBinder((FrameworkElement)ConvertedControl, Shape.StrokeProperty);
            BrushDynamicsConverter brushConverter = (BrushDynamicsConverter)binding.Converter;
            BrushCFIntervalMapper brushMapper = new BrushCFIntervalMapper();

            BrushCF onColor;
            BrushCF offColor;
            if (InformationDesignerImportService.SourcePanelIsMonochrome)
            {
                string onColorValue = GetValue("ONCLR_OL", true, null);
                onColor = new BrushCF(Color.White);
                offColor = GetMonochromeOffBrush(onColorValue);
            }
            else
            {
                onColor = new BrushCF(ColorMapHelper.ConvertInverted888BitToColor(GetValueAsInt("FILLCLR")));
                offColor = new BrushCF(ColorMapHelper.ConvertInverted888BitToColor(GetValueAsInt("FILLCLR2")));
            }

            // Values such as 0, 2 or 3 match neither interval and show the default red.
            brushMapper.AddInterval(1, 1, onColor);
            brushMapper.AddInterval(4, 4, offColor);
            brushMapper.DefaultValue = new BrushCF(Color.Red);
            brushConverter.BrushIntervalMapper = brushMapper;
            ApplyDynamics((BrushDynamicsBinder)binding);
        }

        /// <summary>
        /// Only an exact, case-sensitive match gives gray (128, 128, 128). Any other value,
        /// including null, gives black.
        /// </summary>
        private BrushCF GetMonochromeOffBrush(string onColorValue)
        {
            if (onColorValue == GrayOffStateValue)
            {
                return new BrushCF(Color.FromArgb(128, 128, 128));
            }

            return new BrushCF(Color.Black);
        }
    }
}
