/*
 * Converts a "TxDigText" element into an alarm dynamic text item that takes its texts from a
 * message library group and is connected to the element's tag. The off and on text numbers are
 * read and resolved to default-language strings. Those strings form the key under which message
 * groups are cached per converter instance, so elements with the same text pair share one group. A
 * new group is named from a template, recorded in the repository's index-to-name dictionary, added
 * to the project's message library and filled by AddMessages. Its off and on messages then receive
 * multi-language resources from the text numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverterAttribute("TxDigText")]
    public partial class AlarmDynamicDigitalTextConverter : AlarmDynamicTextConverterBase
    {
        private const String MessageName = "Message";
        private String offText;
        private String onText;
        /// <summary>
        /// Keyed by GetMessageGroupKey, and filled only after CreateDynamicString has used a group.
        /// </summary>
        private readonly IDictionary<String, IMessageGroup> messageGroups = new Dictionary<string, IMessageGroup>();
        private String offTextNumber;
        private String onTextNumber;

        protected override void DoConvert()
        {
            offTextNumber = GetValue("TxDigOffText");
            onTextNumber = GetValue("TxDigOnText");
            // These strings are set before base.DoConvert and CreateDynamicText run, because the
            // group key and the IsOffMessage and IsOnMessage matches depend on them.
            offText = GetDefaultStringFromMultiLanguageFromTextNumber(offTextNumber);
            onText = GetDefaultStringFromMultiLanguageFromTextNumber(onTextNumber);
            base.DoConvert();
            CreateDynamicText();
        }

        protected override void CreateDynamicString(IAlarmItem alarmItem, string tag, int position)
        {
            IMessageGroup messageGroup = GetMessageGroup();

            SetupMessageResources(messageGroup);

            IDynamicStringItem dynamicStringItem = alarmItem.DynamicString.InsertDynamicItem(position);
            dynamicStringItem.TextLibraryGroupName = messageGroup.Name;
            dynamicStringItem.DataConnection = tag;

            AddToMessageGroupCache(messageGroup);
        }

        private IMessageGroup GetMessageGroup()
        {
            String key = GetMessageGroupKey();

            // A cached group is returned as it is and is not added to the library a second time.
            if (messageGroups.ContainsKey(key))
            {
                return messageGroups[key];
            }

            MessageLibrary.MessageLibrary mlib = NameCreationHelper.GetMessageLibrary(ProjectManager);

            IMessageGroup mg = CreateMessageGroup();

            mlib.Groups.Add(mg);

            AddMessages(mg);

            return mg;
        }

        private void SetupMessageResources(IMessageGroup messageGroup)
        {
            // First throws when no message in the group matches the off text. If the off and on
            // texts are equal, both calls pick the same message.
            SetupMultiLanguageResourcesFromTextNumber(offTextNumber, MessageName, messageGroup.Messages.First(IsOffMessage));

            SetupMultiLanguageResourcesFromTextNumber(onTextNumber, MessageName, messageGroup.Messages.First(IsOnMessage));
        }

        private IMessageGroup CreateMessageGroup()
        {
            // The new index is the dictionary's current count: with 3 entries, the group is stored
            // under 3. Add throws if that index is already taken.
            int index = ConverterManager.ConverterRepository.MessageLibaryIndexToNameDictionary.Count;

            String s = NameCreationHelper.GetValidTextLibraryGroupName(ConverterManager, "txtGroupTemplate");

            ConverterManager.ConverterRepository.MessageLibaryIndexToNameDictionary.Add(index, s);

            var mg = new MessageGroup() { Name = s };

            return mg;
        }

        private void AddToMessageGroupCache(IMessageGroup messageGroup)
        {
            String key = GetMessageGroupKey();

            if (!messageGroups.ContainsKey(key))
            {
                messageGroups.Add(key, messageGroup);
            }
        }

        private String GetMessageGroupKey()
        {
            // An off text of "Closed" and an on text of "Open" give the key "ClosedONOpen".
            return offText + "ON" + onText;
        }

        private bool IsOffMessage(IMessageItem i)
        {
            return i.Message.Equals(offText);
        }

        private bool IsOnMessage(IMessageItem i)
        {
            return i.Message.Equals(onText);
        }
    }
}
