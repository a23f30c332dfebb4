/*
 * Converts ellipse elements the same way as the base ellipse converter, but supplies StrokeColor
 * as the stroke color constant.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("GrADPEllipse")]
    public class ADPEllipseConverter : EllipseConverter
    {
        protected override string StrokeColorConstant
        {
            get
            {
                return StrokeColor;
            }
        }
    }


}
