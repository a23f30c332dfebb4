/*
 * Converts rectangle elements like the base rectangle converter, but replaces the stroke handling
 * with one call that applies the element's StrokeWidth and StrokeType to the converted control.
 */
#region Usings

using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;

#endregion

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("GrADPRectangle")]
    public class ADPRectangleConverter : RectangleConverter
    {
        protected override void SetStrokeAppearance()
        {
            var strokeType = GetValue("StrokeType", true);
            ConversionHelper.SetStrokeAppearance(
                ConvertedControl,
                GetValueAsInt("StrokeWidth"),
                strokeType);
        }
    }
}
