using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.CustomerExtensions.QRCodeGen.QRCodeControl
{
    public partial class QRCodeControl
    {
        private static ResourceDictionary defaultStyleDictionary;

        /// <summary>
        /// Puts the control's default style (a border holding the QR bitmap) into the application's
        /// resources, once; later calls find it there and do nothing.
        /// </summary>
        private static void GenerateStaticCompressedResourceDictionaryFiles()
        {
            var application = Application.Current;
            if (application == null || defaultStyleDictionary != null)
            {
                return;
            }

            var image = new FrameworkElementFactory(typeof(Image));
            image.SetValue(Image.SourceProperty, new TemplateBindingExtension(QRBitmapProperty));
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            border.AppendChild(image);

            var style = new Style(typeof(QRCodeControl));
            style.Setters.Add(new Setter(TemplateProperty, new ControlTemplate(typeof(QRCodeControl)) { VisualTree = border }));

            defaultStyleDictionary = new ResourceDictionary { { typeof(QRCodeControl), style } };
            application.Resources.MergedDictionaries.Add(defaultStyleDictionary);
        }
    }
}
