/*
 * Maps FontMapTable elements to a converter that adds no behaviour beyond ConverterBase.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("FontMapTable")]
    public class FontMapTableConverter : ConverterBase
    {
        public FontMapTableConverter()
        {
        }
    }
}
