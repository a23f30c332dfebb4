namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public partial class TextLibraryTableConverter
    {
        /// <summary>
        /// The table's texts, collected from its children by value, become the messages of the
        /// table's message group in the order of their values. A table without a group (monochrome
        /// source panel) adds none.
        /// </summary>
        private void CreateHardcodedMessage()
        {
            if (messageLibraryGroup == null)
            {
                return;
            }

            foreach (var messageItemConverter in MessageItemConverters.Values)
            {
                messageLibraryGroup.Messages.Add(messageItemConverter.MessageItem);
            }
        }
    }
}
