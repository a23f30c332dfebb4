/*
 * Builds an alarm item from an imported Alarm element and fills in its settings from the element's
 * values. DoConvert creates the alarm inside the current alarm group under a unique name and
 * publishes it as ConvertedObject. It then copies the properties and adds the screen-jump and log
 * actions, and only after that runs the base conversion. Once all child elements are converted,
 * AllChildrenConverted reads ConvertedObject back and writes the alarm's default text, with its
 * @number text tags resolved, into the matching multi-language resource item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Converts a Alarm element from the IDE xml to a MIVENIX Alarm
    /// </summary>
    [ElementConverter("Alarm")]
    public partial class AlarmConverter : AlarmConverterBase
    {

        /// <summary>
        /// Resolved only when Value is first read, which happens in CreateNewAlarm when a unique
        /// alarm name is built.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<INameCreationService> _nameCreationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmConverter"/> class
        /// </summary>
        public AlarmConverter()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<INameCreationService>())
        {

        }
       
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmConverter"/> class
        /// </summary>
        /// <param name="nameCreationService">INameCreationService of TypeLibrary</param>
        public AlarmConverter(Core.Api.Utilities.ILazy<INameCreationService> nameCreationService)
        {
            _nameCreationService = nameCreationService;
        }

        /// <summary>
        /// Executes the conversion logic
        /// </summary>
        protected override void DoConvert()
        {
            IAlarmItem alarm = CreateNewAlarm();

            // Pass the AlarmItem as Designed object
            ConvertedObject = alarm;

            // ConvertedObject is set before this point because AllChildrenConverted, which runs
            // after the children, casts it back to the alarm to update its text resource.
            AssignProperties(alarm);
            AssignActions(alarm);

            base.DoConvert();
        }

        /// <summary>
        /// Is called after all children has been handled.
        /// Can be used to override to do some adjusting
        /// </summary>
        protected override void AllChildrenConverted()
        {
            // Yields null if ConvertedObject is not an alarm item; the resource lookup still runs,
            // and the null check below then skips the text update.
            IAlarmItem alarm = ConvertedObject as IAlarmItem;
            string designerName = ElementHelper.GetDesignerName(alarm);
            string variableName = ElementHelper.GetVariableName(alarm);
            IDesignerResourceItem resourceItem = MultiLanguageServiceCF.FindResourceItem(
                designerName, variableName, Constants.Content);
            // When no resource item matches the designer name, the variable name and the content
            // key, the alarm text is not written to the multi-language resources at all.
            if (resourceItem != null)
            {
                if (alarm != null)
                {
                    resourceItem.CurrentValue = ReplaceTextTagWithDefaultMultiLanguageText(alarm.DefaultText);
                }
            }
        }

       
        // Gets a normalized text where @<number> is converted to multilanguage text if found
        private string ReplaceTextTagWithDefaultMultiLanguageText(string answerText)
        {
            // Matches @ followed by a number with no leading zero, plus any run of double quotes
            // or spaces after it: in the text Level @17"" high the match is @17"" with both
            // quotes, while @07 gives no match.
            const string pattern = "\\@[1-9][0-9]*[\" \"]*"; // example of text matching: @17""

            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            
            string replacedText = answerText;

            // The foreach evaluates the match collection once, on the text before any replacement.
            // Each Replace swaps every occurrence of that match value, so a tag that appears twice
            // is fully replaced on its first match, and the later identical match finds nothing
            // left to replace.
            foreach (Match match in regex.Matches(replacedText))
            {
                string newText = GetDefaultStringFromMultiLanguageFromTextNumber(match.Value);
                //Replacing full match value with the multilanguage string
                replacedText = replacedText.Replace(match.Value, newText);
            }

            return replacedText;
        }


        private IAlarmItem CreateNewAlarm()
        {
            IAlarmGroup alarmGroup = GetAlarmGroup();

            AlarmItem alarm = new AlarmItem();
            // The alarm is added to the group before the names are gathered, so the name list
            // covers every item in the group; the filter below drops blank display names.
            alarmGroup.AlarmItems.Add(alarm);

            IEnumerable<string> names = from i in alarmGroup.AlarmItems select i.DisplayName;
            IEnumerable<string> namesWithoutNull = from i in names where !String.IsNullOrWhiteSpace(i) select i;
            // Both queries above are lazy and are only enumerated when the name service reads
            // them.
            alarm.Name = _nameCreationService.Value.CreateUniqueName("Alarm", namesWithoutNull, StringComparison.CurrentCulture);
            alarm.DisplayName = alarm.Name;
            return alarm;
        }

        private void AssignProperties(IAlarmItem alarm)
        {
            alarm.Text = DynamicsHelper.NormalizeDynamicItemPlaceholders(GetValue(XmlElementNames.XET, true));

            alarm.TriggerValue = GetValue(XmlElementNames.BinVar, true);
            alarm.History = GetValueAsBool(XmlElementNames.History);
            alarm.RemoteAcknowledge = GetDataConnectionString(XmlElementNames.RemAck);
            alarm.DataConnection = GetDataConnectionString(XmlElementNames.AnaVar);
            alarm.AcknowledgeRequired = GetValueAsBool(XmlElementNames.AckNeeded);
            alarm.IsEnabledItem = true;
            alarm.RepeatCount = GetValueAsBool(XmlElementNames.RecCount);
            // Must stay after the TriggerValue assignment: when no comparison string is found,
            // GetComparerType overwrites TriggerValue with 0 for a binary alarm or 1 otherwise.
            alarm.ComparerType = GetComparerType(alarm, GetComparerTypeString(), GetValueAsBool(XmlElementNames.BitOption));
        }

        private void AssignActions(IAlarmItem alarm)
        {
            int value = GetValueAsInt(XmlElementNames.ScreenNo);
            // A screen number of 0 means the alarm gets no screen jump action.
            if (value != 0)
            {
                SetScreenJumpAction(alarm, value, IDEActionNames.JumpToScreenValue);
            }

            AssignLogMessageTextData(alarm);
        }

        /// <summary>
        /// If Log = true
        /// Creates and assign the action to write to txtdump log
        /// </summary>
        /// <param name="alarm"></param>
        private void AssignLogMessageTextData(IAlarmItem alarm)
        {
            string cvLogFileText = GetDataConnectionString(XmlElementNames.AlaLog);
            if (cvLogFileText == null)
                cvLogFileText = string.Empty;
            string logFile = cvLogFileText;
            // A missing connection string was turned into an empty one above, so only a non-empty
            // log target adds an action; UseTime picks the time-format log action instead of the
            // plain one.
            if (!string.IsNullOrEmpty(logFile) && alarm != null)
            {
                string actionName = GetValueAsBool(XmlElementNames.UseTime) ? ActionsData.LogTimeFormatActionName : ActionsData.LogActionName;
                ConverterApiService.CreateAndAddAction(alarm, actionName, ActionsData.AddLogMessageText, logFile);
            }
        }

        private string GetComparerTypeString()
        {
            // No comparison string is returned unless the XalBitNeg value is non-empty; the string
            // that is returned is read from XalAnaNeg.
            if (string.IsNullOrEmpty(GetValue(XalBitNeg, true)))
            {
                return null;
            }

            return GetValue(XalAnaNeg, true);
        }

        // Set TriggerValue on alarm and return the comparerType
        private ComparerTypes GetComparerType(IAlarmItem alarm, string compareValueString, bool isBinary)
        {
            // For an empty comparison string the alarm ends up as greater than 0 when binary and
            // greater than 1 otherwise, replacing whatever TriggerValue was read from the element.
            if (string.IsNullOrEmpty(compareValueString))
            {
                if (isBinary)
                {
                    alarm.TriggerValue = 0;
                }
                else
                {
                    alarm.TriggerValue = 1;
                }

                return ComparerTypes.GreaterThan;
            }
            
            // Matching is case-sensitive, so an unknown or differently cased code such as EQ or ge
            // falls back to EqualTo.
            switch (compareValueString)
            {
                case "eq":
                    return ComparerTypes.EqualTo;
                case "ne":
                    return ComparerTypes.NotEqualTo;
                case "gt":
                    return ComparerTypes.GreaterThan;
                case "lt":
                    return ComparerTypes.LessThan;
                default:
                    return ComparerTypes.EqualTo;
            }
        }
    }
}
