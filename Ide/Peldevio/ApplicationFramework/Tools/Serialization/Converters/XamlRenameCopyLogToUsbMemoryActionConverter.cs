/*
 * Renames one stored message value, Copy_Log_To_USB_Memory_Stick, to Copy_Logs_To_Default_Device.
 * ConvertDesigner applies the rename to the Message attribute of each LocalizableString's Key
 * child. ConvertXaml applies it to the Message attribute of each copy-log action setting element.
 * Both use UpdateLocalizableStringElementText for the lookup and rewrite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.50.00002")]
    public class XamlRenameCopyLogToUsbMemoryActionConverter : XamlConverter
    {
        #region Fields

        /// <summary>
        /// The dictionary uses the default ordinal comparer, so a Message must match a key exactly,
        /// including case.
        /// </summary>
        private readonly Dictionary<string, string> _renameMapping = new Dictionary<string, string>
        {
            { "Copy_Log_To_USB_Memory_Stick", "Copy_Logs_To_Default_Device" }
        };

        #endregion Fields

        #region Protected

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // A LocalizableString without a Key child has nothing to rename and is skipped.
            var messageElements = document.Descendants("LocalizableString")
                .Select(ele => ele.Element("Key"))
                .Where(key => key != null);
            UpdateLocalizableStringElementText(messageElements);

            // Reports a change on every call, whether or not any Message was renamed; ConvertXaml
            // does the same.
            return true;
        }

        protected override bool ConvertXaml(XDocument document)
        {
            IEnumerable<XElement> actionElements = null;
            var xamlActionElementFullName = GetFullXamlTypeName("CopyLogToUsbMemoryActionSetting", "http://schemas.peldevio.com/ApplicationFramework/2013/Action", "clr-namespace:Peldevio.ApplicationFramework.Tools.Action;assembly=Peldevio.ApplicationFramework.Tools");
            actionElements = document.Descendants(xamlActionElementFullName);

            UpdateLocalizableStringElementText(actionElements);

            return true;
        }

        private void UpdateLocalizableStringElementText(IEnumerable<XElement> messageElements)
        {
            foreach (var messageElement in messageElements)
            {
                var textAttribute = messageElement.Attribute("Message");
                var inputMessage = textAttribute == null ? string.Empty : textAttribute.Value;
                // Elements with no Message attribute, an empty value, or a value that is not in
                // the mapping are left unchanged.
                if (string.IsNullOrEmpty(inputMessage) || !_renameMapping.ContainsKey(inputMessage))
                    continue;
                messageElement.Attribute("Message").Value = _renameMapping[inputMessage];
            }
        }

        #endregion Protected
    }
}
