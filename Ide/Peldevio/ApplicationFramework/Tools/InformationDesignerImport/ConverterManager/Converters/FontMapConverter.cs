/*
 * Maps FontMap elements to a converter that adds nothing beyond ConverterBase.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("FontMap")]
    public class FontMapConverter : ConverterBase
    {
        public FontMapConverter()
        {
        }
    }
}
