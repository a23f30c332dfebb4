/*
 * Connects a designer-hosted alarm server to the import, export, naming and transaction services.
 * Import gathers every alarm item, hands row dictionaries to the import service with callbacks
 * that fill in default values and build full names, then updates existing items and moves new ones
 * into groups. A group is looked up by name and created when missing, and each move runs in its
 * own designer transaction. Export flattens the same items for the export service. Import and
 * export options are loaded lazily from user settings and saved back on each run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ImportExport;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    internal class AlarmServerManager
    {
        /// <summary>
        /// Column names that Import and Export pass to the services; FixComingDataInfo and
        /// GetFullName write the GroupName, DisplayName, Name and TriggerValue keys.
        /// </summary>
        internal static readonly string[] AttirbuteNames = new[]
        {
            "Id",
            "Name",
            "DisplayName",
            "Description",
            "TriggerValue",
            "IsEnabled",
            "History",
            "IsDigitalValue",
            "ComparerType",
            "RepeatCount",
            "GroupName",
            "GroupDisplayName",
        };

        private const string GroupNameStr = "GroupName";
        private const string DisplayNameStr = "DisplayName";

        private INameCreationService _nameCreationService;

        private Core.Api.Utilities.ILazy<IFileSettingsService> _fileSettingsService;
        private IImportExportOptions _alarmBrowser;
        private IImportExportOptions _alarmVisualization;

        /// <summary>
        /// Splits comma-separated DisplayName and GroupName values in GetShortName and
        /// GetGroupName.
        /// </summary>
        private static readonly char[] m_Separator = new[] {','};

        #region property AlarmServer

        private IAlarmServer _alarmServer;
        private IDesignerHost _designerHost;

        /// <summary>
        /// Gets the file settings service lazily from the global service container, so it is only
        /// resolved when options are first loaded or saved.
        /// </summary>
        public AlarmServerManager(IAlarmServer alarmServer, IDesignerHost designerHost)
            : this(alarmServer, designerHost, Core.Api.Service.ServiceContainerCF.GetServiceLazy<IFileSettingsService>())
        {
        }

        public AlarmServerManager(IAlarmServer alarmServer, IDesignerHost designerHost, Core.Api.Utilities.ILazy<IFileSettingsService> fileSettingsService)
        {
            AlarmServer = alarmServer;
            DesignerHost = designerHost;
            _fileSettingsService = fileSettingsService;
        }

        /// <summary>
        /// Leaves the server, host and settings service null; they must be set before any method
        /// that uses them runs.
        /// </summary>
        public AlarmServerManager()
        {
        }
        
        public IAlarmServer AlarmServer
        {
            get
            {
                return _alarmServer;
            }
            set
            {
                _alarmServer = value;
            }
        }

        public IDesignerHost DesignerHost
        {
            get
            {
                return _designerHost;
            }
            set
            {
                _designerHost = value;
            }
        }

        #endregion

        #region Import/Export

        public void Import()
        {
            var importService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IImportService>();
            if (importService == null)
            {
                return;
            }

            // The current items are used both to build the import rows and as the targets that
            // UpdateAndCreateAlarmItems updates.
            var alarmItems = GetAllAlarms();
            var alarmItemsInfo = AlarmItemImportExportHelper.GetAlarmItemInfoListForImport(alarmItems);

            var importManager = new ImportManagerImpl(typeof(AlarmItemImportExportInfo));

            var result = importService.Import<AlarmItemImportExportInfo>(alarmItemsInfo, AttirbuteNames,
                importManager, GetFullName, GetTriggerValue, SetShortName, ValidateProperty, AlarmBrowser);
            // Options are saved and import modules cleared before the result is checked, so this
            // also happens when the import returns null.
            _fileSettingsService.Value.SaveUserSettings(AlarmBrowser);
            ClearImportInfo();

            if (result == null)
            {
                return;
            }
            //Update and create new alarms
            IList<IAlarmItem> newAlarms;
            // Only the items reported as new are placed into groups; updated items stay where they
            // are.
            AlarmItemImportExportHelper.UpdateAndCreateAlarmItems(alarmItems, result, out newAlarms);

            MoveAlarms(newAlarms);
        }

        public void Export()
        {
            var exportService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IExportService>();
            if (exportService == null)
            {
                return;
            }
            var items = GetAllAlarms();

            var alarmItemsInfo = AlarmItemImportExportHelper.GetAlarmItemInfoListForExport(items);

            // Options are saved before the export runs.
            _fileSettingsService.Value.SaveUserSettings(AlarmVisualization);

            exportService.Export(alarmItemsInfo, AttirbuteNames, AlarmVisualization, false);
        }

        internal IAlarmGroup CreateGroup(string groupName)
        {
            var designerHost = DesignerHost;

            var alarmGroup = new AlarmGroup();
            alarmGroup.Name = groupName;
            alarmGroup.AlarmServer = AlarmServer;

            // The transaction label uses the group's Id, which is read before the group is added
            // anywhere.
            using (var trans = designerHost.CreateTransaction("Add " + alarmGroup.Id))
            {
                // When the requested name fails validation, a generated type-based name replaces
                // it. AddNewGroup relies on this by passing null.
                if (!IsValidName(alarmGroup.Name))
                {
                    groupName = CreateName(typeof(AlarmGroup));
                }

                try
                {
                    // The group goes into the server's list first and gets its final name
                    // afterwards. Both steps run inside the transaction so Cancel can undo them.
                    AlarmServer.AlarmGroups.Add(alarmGroup);

                    alarmGroup.Name = groupName;
                    designerHost.Container.Add(alarmGroup, alarmGroup.Name);
                }
                catch (Exception e)
                {
                    System.Windows.Forms.MessageBox.Show(e.Message);
                    trans.Cancel();
                    // Callers get null on failure; MoveAlarms checks for it.
                    return null;
                }

                trans.Commit();
            }

            return alarmGroup;
        }

        internal AlarmItem CreateAlarmItem(IAlarmGroup group)
        {
            var alarmItem = new AlarmItem()
            {
                Server = group.AlarmServer,
            };
            // The default name is built from the group name. For group "Tank" it is "Tank_AI".
            var displayName = group.Name + "_AI";
            var createdName = CreateName(typeof(AlarmItem), displayName);
            alarmItem.GroupId = group.Id;
            // Remove assumes the created name starts with the default string. If CreateName
            // returns "Tank_AI3", DisplayName becomes "3".
            alarmItem.DisplayName = createdName.Remove(0, displayName.Length);
            return alarmItem;
        }

        internal void CopyAlarmItem(IAlarmItem destination, IAlarmItem source)
        {
            destination.ComparerType = source.ComparerType;
            destination.IsDigitalValue = source.IsDigitalValue;
            destination.RepeatCount = source.RepeatCount;
            destination.Text = source.Text;
            destination.Contacts = source.Contacts;
            destination.ExpressionName = source.ExpressionName;

            // Generates a new unique container name from the source's name, so the copy does not
            // clash with the source.
            var newName = NameCreationService.CreateName(DesignerHost.Container, source.Name);
            destination.IsEnabledItem = source.IsEnabledItem;
            destination.AcknowledgeRequired = source.AcknowledgeRequired;
            destination.RemoteAckExpressionName = source.RemoteAckExpressionName;
            // Drops the source group's name and one separator character. For group "G1" and new
            // name "G1.Alarm2", DisplayName is "Alarm2".
            destination.DisplayName = newName.Substring(source.GroupName.Length + 1);
            destination.TriggerValue = source.TriggerValue;
            destination.History = source.History;
        }

        private bool ValidateProperty(ref Dictionary<string, string> alarmItemInfo, ref string recordError, string rowIndex)
        {
            // GetFullName fills in any missing defaults and writes the row's Name before the
            // check.
            string resultExpressionName = GetFullName(ref alarmItemInfo);

            // GetTriggerValue supplies "Value" when the key is missing, so the name is empty only
            // when TriggerValue exists with an empty value. Such rows are accepted.
            var isExcelFile = !string.IsNullOrEmpty(resultExpressionName);
            if (!isExcelFile)
            {
                return true;
            }

            var service = Core.Api.Service.ServiceContainerCF.GetService<IProtectableItemServiceIde>();

            // Rejects a row whose built name, for example "Message:Value", matches an existing
            // item that the protection service reports as not enabled.
            var notValid = AlarmServer.AlarmGroups.SelectMany(group => group.AlarmItems)
                .Where(itemData => service.IsEnabled(itemData as IProtectableItem) == false)
                   .Where(item => item.Name == resultExpressionName)
                    .Any();

            return !notValid;
        }

        private void MoveAlarms(IEnumerable<IAlarmItem> importedAlarmItems)
        {
            var groupMap = GetGroupMap();
            foreach (var importedAlarm in importedAlarmItems)
            {
                IAlarmGroup group;
                // Groups are matched by the imported item's GroupName using the map's exact,
                // case-sensitive keys.
                if (!groupMap.TryGetValue(importedAlarm.GroupName, out group))
                {
                    group = CreateGroup(importedAlarm.GroupName);
                    // The result is cached even when it is null. Later items of a group that
                    // failed to create are then skipped without another attempt.
                    groupMap.Add(importedAlarm.GroupName, group);
                }
                if (group != null)
                {
                    MoveAlarm(group, importedAlarm);
                }
            }
        }

        /// <summary>
        /// Scans the group's items in order and returns the position of the first one with the same
        /// Name, or -1.
        /// </summary>
        private static int GetImportedAlarmIndex(IAlarmGroup group, IAlarmItem importAlarm)
        {
            var index = 0;
            foreach (var alarmData in group.AlarmItems)
            {
                if (alarmData.Name == importAlarm.Name)
                {
                    return index;
                }
                ++index;
            }
            return -1;
        }

        private void RemoveImportedAlarm(IAlarmGroup group, IAlarmItem importAlarm, System.ComponentModel.IContainer container)
        {
            var index = GetImportedAlarmIndex(@group, importAlarm);

            //Remove if exists
            if (index != -1)
            {
                // The item is fetched before RemoveAt so it can also be removed from the designer
                // container.
                var existingAlarm = group.AlarmItems.ElementAt(index);
                group.AlarmItems.RemoveAt(index);
                container.Remove(existingAlarm);
            }
        }

        private void MoveAlarm(IAlarmGroup group, IAlarmItem importAlarm)
        {
            var designerHost = DesignerHost;
            var trans = designerHost.CreateTransaction("Move Alarm Item");
            try
            {
                // The old item is removed first so that its name is free in the container before
                // the imported item is added under the same name.
                RemoveImportedAlarm(group, importAlarm, designerHost.Container);

                // The item is added to the container under its own name; a newly imported item
                // is not sited yet.
                designerHost.Container.Add(importAlarm, importAlarm.Name);
                group.AlarmItems.Add(importAlarm);
                // GroupId is set after the item joins the group's list, inside the same
                // transaction.
                importAlarm.GroupId = group.Id;
                trans.Commit();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                // On failure the transaction is cancelled and the item is left out of the group.
                // MoveAlarms continues with the next item.
                trans.Cancel();
            }
            finally
            {
                // Disposing the transaction is needed in both the commit and the cancel path.
                if (trans != null) ((IDisposable)trans).Dispose();
            }
        }

        private Dictionary<string, IAlarmGroup> GetGroupMap()
        {
            var dict = new Dictionary<string, IAlarmGroup>();
            if (AlarmServer != null)
            {
                foreach (var group in AlarmServer.AlarmGroups)
                {
                    // Add throws on a duplicate group name, which would abort the import before
                    // any move.
                    dict.Add(group.Name, group);
                }
            }

            return dict;
        }

        private List<IAlarmItem> GetAllAlarms()
        {
            var alarms = new List<IAlarmItem>();
            foreach (AlarmGroup group in AlarmServer.AlarmGroups)
            {
                alarms.AddRange(group.AlarmItems);
            }
            return alarms;
        }

        private string GetShortName(ref Dictionary<string, string> info)
        {
            // "Alarm1" is used when the row has no DisplayName. Otherwise the last comma segment
            // is used: "Area,Tank,High" gives "High".
            var displayName = "Alarm1";
            string name;
            if (info.TryGetValue(DisplayNameStr, out name))
            {
                displayName = name.Split(m_Separator).Last();
            }
            return displayName;
        }

        private string GetGroupName(ref Dictionary<string, string> info)
        {
            var group = string.Empty;
            string groupName;
            if (info.TryGetValue(GroupNameStr, out groupName))
            {
                // Drops the last comma segment and joins the rest. "Area,Tank,Alarm" gives
                // "Area,Tank", and a single segment gives an empty group name.
                var groupsName = groupName.Split(m_Separator).ToList();
                groupsName.Remove(groupsName.Last());

                if (groupsName.Count > 0)
                {
                    group = string.Join(",", groupsName.ToArray());
                }
            }
            return group;
        }

        /// <summary>
        /// Gives every row a DisplayName and a GroupName before its name is built. A row without
        /// DisplayName receives GetShortName's default.
        /// </summary>
        private void FixComingDataInfo(ref Dictionary<string, string> alarmItemInfo)
        {
            if (!alarmItemInfo.ContainsKey(DisplayNameStr))
            {
                // Fix the the name.
                var shortName = GetShortName(ref alarmItemInfo);
                alarmItemInfo[DisplayNameStr] = shortName;
            }

            if (!alarmItemInfo.ContainsKey(GroupNameStr))
            {
                // Fix the the group name
                var groupName = GetGroupName(ref alarmItemInfo);
                alarmItemInfo[GroupNameStr] = groupName;
            }
        }

        private string GetFullName(ref Dictionary<string, string> info)
        {
            FixComingDataInfo(ref info);

            var trigger = GetTriggerValue(ref info);
            var text = GetTextValue(ref info);

            var fullName = string.Empty;
            if (!string.IsNullOrEmpty(trigger))
            {
                // The name is "Text:Trigger". With both defaults this is "Message:Value", and an
                // empty trigger leaves it empty.
                fullName = string.Format("{0}:{1}", text, trigger);
            }

            // Writes the built name into the row, so ValidateProperty and the import service see
            // the same value.
            info["Name"] = fullName;

            return fullName;
        }

        private string GetTriggerValue(ref Dictionary<string, string> info)
        {
            string value;
            if (!info.TryGetValue("TriggerValue", out value))
            {
                value = "Value";
                // The default is written back, so later reads of the row, including by the import
                // service, see "Value".
                info["TriggerValue"] = value;
            }

            return value;
        }

        private string GetTextValue(ref Dictionary<string, string> info)
        {
            string value;
            if (!info.TryGetValue("Text", out value))
            {
                value = "Message";
                // Like TriggerValue, the default "Message" is stored in the row so the text used
                // in the name is kept.
                info["Text"] = value;
            }

            return value;
        }

        /// <summary>
        /// Callback through which the import service writes a row's DisplayName.
        /// </summary>
        private void SetShortName(ref Dictionary<string, string> info, string value)
        {
            info["DisplayName"] = value;
        }

        private bool IsValidName(string name)
        {
            return NameCreationService.IsValidName(name);
        }

        private string CreateName(Type type)
        {
            return NameCreationService.CreateName(DesignerHost.Container, type);
        }

        private string CreateName(Type type, string defaultNameString)
        {
            return NameCreationService.CreateName(DesignerHost.Container, type, defaultNameString);
        }

        private INameCreationService NameCreationService
        {
            get
            {
                // Resolved on first use and cached for the lifetime of this manager.
                if (_nameCreationService == null)
                {
                    _nameCreationService =
                        Core.Api.Service.ServiceContainerCF.GetService<INameCreationService>();
                }
                return _nameCreationService;
            }
        }

        internal IAlarmGroup AddNewGroup()
        {
            return CreateGroup(null);
        }

        internal IAlarmGroup CopyGroup(IAlarmGroup sourceGroup)
        {
            // Copies the colours and server and gives the group a new unique name. The group is
            // not added to the server's groups or to the designer container here.
            var destGroup = new AlarmGroup();

            destGroup.AcknowledgeBackColor = sourceGroup.AcknowledgeBackColor;
            destGroup.AcknowledgeForeColor = sourceGroup.AcknowledgeForeColor;
            destGroup.ActiveBackColor = sourceGroup.ActiveBackColor;
            destGroup.ActiveForeColor = sourceGroup.ActiveForeColor;
            destGroup.AlarmServer = sourceGroup.AlarmServer;
            destGroup.Name = NameCreationService.CreateName(DesignerHost.Container, sourceGroup.Name);
            return destGroup;
        }

        private void ClearImportInfo()
        {
            // Only an import service that also implements IImportManagerService holds modules to
            // clear.
            var im = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IImportService>() as IImportManagerService;
            if (im != null)
            {
                if (im.ImportModules != null)
                {
                    // Clears the list and then drops the reference, so the next import starts
                    // without the modules from this run.
                    im.ImportModules.Clear();
                    im.ImportModules = null;
                }
            }
        }

        #endregion
        /// <summary>
        /// Loaded from user settings on first access and reused afterwards; Export saves this same
        /// instance.
        /// </summary>
        private IImportExportOptions AlarmVisualization => _alarmVisualization ?? (_alarmVisualization = _fileSettingsService.Value.LoadUserSettings<AlarmExportOptions>());

        /// <summary>
        /// Import passes this same cached instance to the import service and then saves it.
        /// </summary>
        private IImportExportOptions AlarmBrowser => _alarmBrowser ?? (_alarmBrowser = _fileSettingsService.Value.LoadUserSettings<AlarmImportOptions>());

        /// <summary>
        /// Cuts the selected alarm objects through the designer's own cut command.
        /// </summary>
        internal void Cut()
        {
            InvokeDesignerCommand(StandardCommands.Cut);
        }

        /// <summary>
        /// Pastes the clipboard's alarm objects through the designer's own paste command.
        /// </summary>
        internal void Paste()
        {
            InvokeDesignerCommand(StandardCommands.Paste);
        }

        private void InvokeDesignerCommand(CommandID command)
        {
            // Does nothing when the designer host offers no menu command service.
            var menuCommandService = (IMenuCommandService)DesignerHost.GetService(typeof(IMenuCommandService));
            menuCommandService?.GlobalInvoke(command);
        }

        /// <summary>
        /// A new alarm item of the group, named as the group's items are, that starts disabled.
        /// </summary>
        internal object AddDisabledAlarmPrefix(IAlarmGroup group)
        {
            // The cast goes through IAlarmItem because IsEnabledItem is set through that
            // interface.
            var alarmItem = CreateAlarmItem(group);
            ((IAlarmItem)alarmItem).IsEnabledItem = false;
            return alarmItem;
        }
    }
}
