using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    public partial class AlarmDynamicDigitalTextConverter
    {
        /// <summary>
        /// A digital text has two messages: the off text for the value 0 and the on text for the value 1
        /// (the messages the resource setup finds again by their texts).
        /// </summary>
        private void AddMessages(IMessageGroup messageGroup)
        {
            messageGroup.Messages.Add(new MessageItem { StartValue = 0, EndValue = 0, Message = offText });
            messageGroup.Messages.Add(new MessageItem { StartValue = 1, EndValue = 1, Message = onText });
        }
    }
}
