using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Peldevio.ApplicationFramework.Common.TypeConverters;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// The attributes of an alarm item, exposed for import and export.
    /// </summary>
    public class AlarmItemImportExportInfo : TextIDImportExportInfo, IImportMergeInfo
    {
        string alarmGroupName;
        string alarmDisplayName;
        string alarmDataConnection;
        ComparerTypes comparerType;
        string triggerValue;
        bool isHistoric = false;
        bool isAckRequired = false;
        string remoteAckDataConnection;
        string name;
        string expressionName;
        bool repeatCount;
        string remoteAckExpressionName;
        private IList<string> dynamicStringDataConnections;
        MergeAction mergeAction;

        public AlarmItemImportExportInfo()
        {
            // Every row defaults to CreateNew, so a row whose merge action is never set is
            // imported as a new alarm.
            MergeAction = MergeAction.CreateNew;
        }

        public AlarmItemImportExportInfo(IAlarmItem alarmItem) : this()
        {
            AcknowledgeRequired = alarmItem.AcknowledgeRequired;
            ComparerType = alarmItem.ComparerType;
            History = alarmItem.History;
            // The alarm's default text is stored as neutral-locale text keyed by the alarm name
            // through the base text-ID mechanism.
            SetTextIDText(Constants.DefaultText, alarmItem.Name, Constants.LocaleNeutralText, alarmItem.DefaultText);

            // The trigger value is written with invariant number formatting, so the exported text
            // does not depend on the machine's culture, such as a decimal comma.
            TriggerValue = Convert.ToString(alarmItem.TriggerValue, CultureInfo.InvariantCulture.NumberFormat);
            DisplayName = alarmItem.DisplayName;
            GroupName = alarmItem.GroupName;
            DataConnection = alarmItem.DataConnection;
            RemoteAcknowledge = alarmItem.RemoteAcknowledge;
            Name = alarmItem.Name;
            ExpressionName = alarmItem.ExpressionName;
            RepeatCount = alarmItem.RepeatCount;
            // A fresh list is built per alarm, so editing the exported rows does not alter the
            // alarm's own dynamic parts list.
            DynamicStringDataConnections = new List<string>();
            foreach (IDynamicStringItem dynamicStringItem in alarmItem.DynamicString.DynamicItems)
            {
                // Each part is exported as connection, dot, group name; AddDynamicStringItem
                // splits it on the same delimiter, so a dot inside either value breaks the round
                // trip.
                DynamicStringDataConnections.Add(dynamicStringItem.DataConnection + Constants.DelimiterDot +
                                                       dynamicStringItem.TextLibraryGroupName);
            }

            // Name and GroupName are read straight from the alarm here; the export path later
            // rewrites Name.
            RemoteAckExpressionName = alarmItem.RemoteAckExpressionName;
        }

        /// <summary>
        /// Gets or sets the group name of the alarm item.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string GroupName
        {
            get
            {
                return alarmGroupName;
            }
            set
            {
                alarmGroupName = value;
            }
        }

        /// <summary>
        /// Gets or sets the display name of the alarm item.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string DisplayName
        {
            get
            {
                return alarmDisplayName;
            }
            set
            {
                alarmDisplayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the data connection of the alarm item.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string DataConnection
        {
            get
            {
                return alarmDataConnection;
            }
            set
            {
                alarmDataConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets the type of comparison that should be done.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public ComparerTypes ComparerType
        {
            get
            {
                return comparerType;
            }
            set
            {
                comparerType = value;
            }
        }

        /// <summary>
        /// Gets or sets the string representation of the value that will trigger the alarm.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string TriggerValue
        {
            get
            {
                return triggerValue;
            }
            set
            {
                triggerValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this alarm item's events should be logged.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public bool History
        {
            get
            {
                return isHistoric;
            }
            set
            {
                isHistoric = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this alarm item requires acknowledgement.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public bool AcknowledgeRequired
        {
            get
            {
                return isAckRequired;
            }
            set
            {
                isAckRequired = value;
            }
        }

        /// <summary>
        /// Gets or sets the string representation of the remote alarm item name.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string RemoteAcknowledge
        {
            get
            {
                return remoteAckDataConnection;
            }
            set
            {
                remoteAckDataConnection = value;
            }
        }

        /// <summary>
        /// Gets or sets the full name of the alarm item consisting of the group name and alarm item name with the correct separator in between.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the Expression object to be used for calculations.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string ExpressionName
        {
            get
            {
                return expressionName;
            }
            set
            {
                expressionName = value;
            }
        }

        /// <summary>
        /// Indicates whether to display and save the total number of occurrences and/or repeated occurrences of the alarm state.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public bool RepeatCount
        {
            get
            {
                return repeatCount;
            }
            set
            {
                repeatCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the Expression object to be used for calculations for the remote alarm item.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        public string RemoteAckExpressionName
        {
            get
            {
                return remoteAckExpressionName;
            }
            set
            {
                remoteAckExpressionName = value;
            }
        }

        /// <summary>
        /// Gets or sets the data connections of the dynamic string parts of the alarm text.
        /// <remarks>This is an exported property.</remarks>
        /// </summary>
        [TypeConverter(typeof(StringListConverter))]
        public IList<string> DynamicStringDataConnections
        {
            get
            {
                return dynamicStringDataConnections;
            }
            set
            {
                dynamicStringDataConnections = value;
            }
        }

        /// <summary>
        /// Kept protected and virtual so derived rows can change their default merge action while
        /// the importer reads it through IImportMergeInfo.
        /// </summary>
        protected virtual MergeAction MergeAction
        {
            get
            {
                return mergeAction;
            }
            set
            {
                mergeAction = value;
            }
        }

        /// <summary>
        /// The explicit implementation forwards to the virtual property, so an override also
        /// applies when the importer sets or reads the action.
        /// </summary>
        MergeAction IImportMergeInfo.MergeAction
        {
            get
            {
                return MergeAction;
            }
            set
            {
                MergeAction = value;
            }
        }

    }

}
