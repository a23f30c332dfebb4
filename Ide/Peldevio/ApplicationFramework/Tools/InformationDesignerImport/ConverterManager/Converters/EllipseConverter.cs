/*
 * Turns ellipse elements into the framework Ellipse control, created with no stroke or fill so the
 * fill comes only from the element's attributes. SetFillColor builds a solid brush from
 * GetColorFX. It clears that brush when the boolean read through cux.abdi(102547) is false, then
 * writes the fill info back to the appearance adapter.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("GrEllipse")]
    public class EllipseConverter : ShapeAreaConverter
    {
        protected override UIElement CreateControl()
        {
            return new Peldevio.ApplicationFramework.Controls.Controls.Ellipse()
            {
                Stroke = null,
                Fill = null
            };
        }

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);
            // Adds click-through handling on top of the shape-area properties applied by the base
            // call.
            this.SetClickThroughProperties(control);
        }

        protected override void SetFillColor()
        {
            Color colorFx = this.GetColorFX(cux.abdi(102564));
            IAppearanceAdapter appearanceAdapter = ConversionHelper.GetAppearanceAdapter(this.ConvertedControl);
            IFillInfo defaultFillInfo = appearanceAdapter.DefaultFillInfo;
            defaultFillInfo.Brush = new SolidColorBrush(colorFx);
            if (!this.GetValueAsBool(cux.abdi(102547)))
            {
                defaultFillInfo.Brush = null;
            }

            appearanceAdapter.DefaultFillInfo = defaultFillInfo;
        }
    }
}
