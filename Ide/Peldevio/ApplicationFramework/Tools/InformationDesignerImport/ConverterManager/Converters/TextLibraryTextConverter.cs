using System.Linq;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Element converter for the "Textlibrarytext" element type.
    /// </summary>
    [ElementConverterAttribute(XmlElementType.TextLibraryText)]
    public class TextLibraryTextConverter : ConverterBase
    {
        /// <summary>
        /// Executes the convert procedure.
        /// </summary>
        protected override void DoConvert()
        {
            MessageItem messageItem = new MessageItem();
            int endValue;
            MessageItemCoverterContainer messageItemCoverterContainer;

            // One lookup value gives both the start and the end, so each entry covers a single
            // value.
            messageItem.EndValue = endValue = this.GetValueAsInt(XmlPropertyNames.LookupTableValue);
            messageItem.Message = this.GetDefaultStringFromMultiLanguage(XmlPropertyNames.LookupTableText);
            // The raw text is kept next to the item so that message library texts can be resolved
            // later.
            messageItemCoverterContainer = new MessageItemCoverterContainer { MessageItem = messageItem, LookupTableText = this.GetValue(XmlPropertyNames.LookupTableText) };

            // before the first message is converted there are no messages in the messageItemCoverterHashtable. Texts from the message library are not set correctly in that case.
            // this check is only needed to prevent exceptions while converting global variable screens.
            if (this.ParentConverter is TextLibraryTableConverter)
                ((TextLibraryTableConverter)this.ParentConverter).MessageItemConverters.Add(endValue, messageItemCoverterContainer);

            // StartValue is set after the item is registered. The container holds the same item
            // reference.
            messageItem.StartValue = endValue;
        }
    }
}
