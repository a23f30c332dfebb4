using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    internal partial class DiscardElementConverter
    {
        /// <summary>
        /// The warning logged the first time an element type is discarded: the conversion-discarded
        /// text for the element's name.
        /// </summary>
        private string GetUIMessage(string elementName)
        {
            return string.Format(TextsIde.ConversionDiscardedFor, elementName);
        }
    }
}
