/*
 * Converts between alarm items and their flat import/export records and applies imported records
 * back onto alarm items. For an import, UpdateAndCreateAlarmItems reads each record's merge action
 * and either builds a fresh item, replaces an existing item of the same Name, or edits the
 * existing item in place. All three paths copy the record's fields through ChangeAlarmItemData,
 * which normalises data connections with CheckDataconnectionFormat. The two list builders go the
 * other way, wrapping each item in a record, and for export they rewrite Name into a
 * group-qualified path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Alarm;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// A helper class to change alarm items using data saved in an AlarmItemImportExportInfo instance.
    /// </summary>
    public class AlarmItemImportExportHelper
    {
        /// <summary>
        /// Helps in updating the alarm items with import atrributes
        /// </summary>
        /// <param name="existingAlarmItems">The exisitng alarm items collection</param>
        /// <param name="newAlarmItems">The new alarm items collection</param>
        /// <param name="mergedAlarmItems">The alarm items which are check marked</param>
        public static void UpdateAndCreateAlarmItems(IList<IAlarmItem> existingAlarmItems, IList<AlarmItemImportExportInfo> mergedAlarmItems, out IList<IAlarmItem> newAlarmItems)
        {
            // Only items built here end up in this list; items overwritten in place stay in
            // existingAlarmItems and are not added.
            newAlarmItems = new List<IAlarmItem>();

            foreach (var alarmItemImportInfo in mergedAlarmItems)
            {
                var mergeAction = GetMergeActionFromMergeInfo(alarmItemImportInfo);

                // Any merge action other than these three leaves the record unused.
                switch (mergeAction)
                {
                    case MergeAction.CreateNew:
                        newAlarmItems.Add(CreateAlarmItem(alarmItemImportInfo));
                        break;

                    case MergeAction.CreateNewAndOverwrite:
                        OverwriteAlarmItem(existingAlarmItems, newAlarmItems, alarmItemImportInfo);
                        break;

                    case MergeAction.Overwrite:
                        OverwriteAlarmByOrder(existingAlarmItems, newAlarmItems, alarmItemImportInfo);
                        break;
                }
            }
        }

        static MergeAction GetMergeActionFromMergeInfo(AlarmItemImportExportInfo alarmItemImportInfo)
        {
            // The record's MergeAction property is protected, so it is read through the public
            // explicit IImportMergeInfo implementation; a record built by either constructor
            // defaults to CreateNew.
            return ((IImportMergeInfo)alarmItemImportInfo).MergeAction;
        }

        /// <summary>
        /// Copies every editable field from the record, but not Name or GroupName, so an in-place
        /// overwrite keeps the existing item's identity.
        /// </summary>
        static void ChangeAlarmItemData(IAlarmItem alarmItem, AlarmItemImportExportInfo alarmItemImportInfo)
        {

            alarmItem.AcknowledgeRequired = alarmItemImportInfo.AcknowledgeRequired;
            alarmItem.ExpressionName = alarmItemImportInfo.ExpressionName;
            alarmItem.RepeatCount = alarmItemImportInfo.RepeatCount;
            alarmItem.TriggerValue = alarmItemImportInfo.TriggerValue;
            alarmItem.DisplayName = alarmItemImportInfo.DisplayName;
            alarmItem.DataConnection = CheckDataconnectionFormat(alarmItemImportInfo.DataConnection);
            alarmItem.RemoteAcknowledge = CheckDataconnectionFormat(alarmItemImportInfo.RemoteAcknowledge);
            alarmItem.Text = alarmItemImportInfo.Text;
            alarmItem.History = alarmItemImportInfo.History;
            alarmItem.RemoteAckExpressionName = alarmItemImportInfo.RemoteAckExpressionName;
            alarmItem.ComparerType = alarmItemImportInfo.ComparerType;
            AddDynamicStringItem(alarmItem, alarmItemImportInfo);
         }

        /// <summary>
        /// A null list leaves the item's dynamic parts untouched.
        /// </summary>
        static void AddDynamicStringItem(IAlarmItem alarmItem, AlarmItemImportExportInfo alarmItemImportInfo)
        {
            if (alarmItemImportInfo.DynamicStringDataConnections == null)
                return;
            // The slot index advances only after a slot is filled, so empty entries are skipped
            // without using a slot, and every entry after the item's last slot is ignored.
            int index = 0;
            foreach (string dynamicStringConnection in alarmItemImportInfo.DynamicStringDataConnections)
            {
                if (!string.IsNullOrEmpty(dynamicStringConnection))
                {
                    if (alarmItem.DynamicString.DynamicItems.Count > index)
                    {
                        // For an entry of the form A, delimiter, B, the result is data connection
                        // A and text library group B; anything after a second delimiter is
                        // dropped.
                        string[] info = dynamicStringConnection.Split(Constants.DelimiterDot);
                        string dataConnection = (info.Length != 0) ? info[0] : string.Empty;
                        string text = (info.Length > 1) ? info[1] : string.Empty;
                        alarmItem.DynamicString.DynamicItems[index].DataConnection = CheckDataconnectionFormat(dataConnection);
                        alarmItem.DynamicString.DynamicItems[index].TextLibraryGroupName = text;
                        index++;
                     }
                }
            }

        }

        /// <summary>
        /// Name and GroupName are set only here, when the item is built, and ChangeAlarmItemData
        /// fills in the rest.
        /// </summary>
        static IAlarmItem CreateAlarmItem(AlarmItemImportExportInfo alarmItemImportInfo)
        {
            var alarmItem = new AlarmItem
            {
                Name = alarmItemImportInfo.Name,
                GroupName = alarmItemImportInfo.GroupName
            };

            ChangeAlarmItemData(alarmItem, alarmItemImportInfo);

             return alarmItem;
        }

        /// <summary>
        /// Used for CreateNewAndOverwrite: removes the same-named item from the caller's existing
        /// list and adds a freshly built one to the new list. First throws when no existing item
        /// has that Name, so the record must name an item already present.
        /// </summary>
        public static void OverwriteAlarmItem(IList<IAlarmItem> existingAlarmItems, IList<IAlarmItem> newAlarmItems, AlarmItemImportExportInfo alarmItemImportInfo)
        {
            IAlarmItem existingAlarm = existingAlarmItems.First(x => (x.Name == alarmItemImportInfo.Name));

            existingAlarmItems.Remove(existingAlarm);

            newAlarmItems.Add(CreateAlarmItem(alarmItemImportInfo));
        }

        /// <summary>
        /// Overwrite alarm item by order
        /// </summary>
        /// <param name="existingAlarmItems">List of existing alarm items</param>
        /// <param name="newAlarmItems">List of new alarm items</param>
        /// <param name="alarmItemImportInfo">Object containing alarm item attributes</param>
        static void OverwriteAlarmByOrder(IList<IAlarmItem> existingAlarmItems, IList<IAlarmItem> newAlarmItems, AlarmItemImportExportInfo alarmItemImportInfo)
        {

            // Changes the matched existing item in place, so references held elsewhere see the
            // imported values.
            IAlarmItem existingAlarm = existingAlarmItems.First(x => (x.Name == alarmItemImportInfo.Name));

            if (existingAlarm != null)
                ChangeAlarmItemData(existingAlarm, alarmItemImportInfo);
        }

        /// <summary>
        /// Returns null or empty input unchanged and returns whitespace-only input as an empty
        /// string. Otherwise it trims the text and adds the symbol prefix unless it is already
        /// there, so " X " becomes the prefix followed by "X", while "X" that already starts with
        /// the prefix is only trimmed.
        /// </summary>
        static string CheckDataconnectionFormat(string dataConnection)
        {
            if (string.IsNullOrEmpty(dataConnection))
                return dataConnection;

            var dataConnectionTrimmed = dataConnection.Trim();

            if (string.IsNullOrEmpty(dataConnectionTrimmed) ||
                dataConnectionTrimmed.StartsWith(Constants.SymbolPrefix))
            {
                return dataConnectionTrimmed;
            }

            return Constants.SymbolPrefix + dataConnectionTrimmed;
        }
     
        /// <summary>
        /// Retrieves a list of AlarmItemImportExportInfo that can be used for exporting/importing
        /// </summary>
        /// <param name="alarmItems">The Alarm Item list</param>
        /// <returns>The AlarmItemImportExportInfo list</returns>
        public static List<AlarmItemImportExportInfo> GetAlarmItemInfoListForImport(List<IAlarmItem> alarmItems)
        {
            var alarmItemImportExportInfoList = new List<AlarmItemImportExportInfo>();
            foreach (var alarmItem in alarmItems)
            {
                // The record's constructor copies the item's fields and joins each dynamic part's
                // data connection and group name with the delimiter that AddDynamicStringItem
                // later splits on.
                var alarmItemImportExportInfo = new AlarmItemImportExportInfo(alarmItem);
                alarmItemImportExportInfoList.Add(alarmItemImportExportInfo);
            }
            return alarmItemImportExportInfoList;
        }

        /// <summary>
        /// Retrieves a list of AlarmItemImportExportInfo that can be used for exporting/importing
        /// </summary>
        /// <param name="alarmItems">The Alarm Item list</param>
        /// <returns>The AlarmItemImportExportInfo list</returns>
        public static List<AlarmItemImportExportInfo> GetAlarmItemInfoListForExport(List<IAlarmItem> alarmItems)
        {
            var alarmItemInfos = GetAlarmItemInfoListForImport(alarmItems);
            foreach (var alarmItemInfo in alarmItemInfos)
            {
                // Export replaces Name with GroupName, the path separator and DisplayName, so a
                // group "G" and display name "D" give "G", separator, "D".
                alarmItemInfo.Name = alarmItemInfo.GroupName + Constants.PathSeparator + alarmItemInfo.DisplayName;
            }
            return alarmItemInfos;
        }
    }
}
