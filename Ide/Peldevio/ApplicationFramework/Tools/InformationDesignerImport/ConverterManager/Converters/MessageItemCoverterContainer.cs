using Peldevio.ApplicationFramework.Tools.MessageLibrary;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// A helper class used by the <see cref="TextLibraryTextConverter"/>.
    /// </summary>
    internal class MessageItemCoverterContainer
    {
        public MessageItem MessageItem { get; set; }

        public string LookupTableText { get; set; }
    }
}
