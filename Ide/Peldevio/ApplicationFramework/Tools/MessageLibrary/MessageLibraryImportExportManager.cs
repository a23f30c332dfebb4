using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    using System.Globalization;

    using Peldevio.ApplicationFramework.Tools.ObjectNotification;

    // This class encapsulates the logic to import and export messages.
    internal class MessageLibraryImportExportManager
    {
        private INameCreationService m_NameCreationService;
        private readonly ILazy<IProtectableItemServiceIde> protectedItemService;

        /// <summary>
        /// This order sets the columns used for both import and export.
        /// </summary>
        internal static readonly string[] s_FieldsOfInterest = new string[] { @"GroupName", @"Name", @"StartValue", @"EndValue" };
        private const string GroupNameKeyName = @"GroupName";
        private const string DisplayNameKeyName = @"DisplayName";
        private readonly MessageLibrary m_MessageLibrary;
        private Core.Api.Utilities.ILazy<IFileSettingsService> fileSettingsService;

        private IImportExportOptions messageImportOptions;
        private IImportExportOptions messageExportOptions;

        /// <summary>
        /// Gets the designer host.
        /// </summary>
        /// <value>The designer host.</value>
        private IDesignerHost DesignerHost => this.designerHost;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageLibraryImportExportManager"/> class with the MessageLibrary and IDesignerHost to support the import/export
        /// functionality.
        /// </summary>
        /// <param name="messageLibrary">The message library.</param>
        /// <param name="designerHost">The designer host.</param>
        public MessageLibraryImportExportManager(
            MessageLibrary messageLibrary,
            IDesignerHost designerHost)
            : this(messageLibrary, designerHost, ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(), ServiceContainerCF.GetServiceLazy<IFileSettingsService>())
        {
        }

        public MessageLibraryImportExportManager(
            MessageLibrary messageLibrary,
            IDesignerHost designerHost,
            ILazy<IProtectableItemServiceIde> protectedItemService,
            ILazy<IFileSettingsService> fileSettingsService)
        {
            this.m_MessageLibrary = messageLibrary;
            this.designerHost = designerHost;
            this.protectedItemService = protectedItemService;
            this.fileSettingsService = fileSettingsService;
        }

        /// <summary>
        /// Import messages from a comma-separated-value file.
        /// </summary>
        public void ImportMessages()
        {
            IImportService importService = ServiceContainerCF.GetServiceSafe<IImportService>();

            if (importService == null)
            {
                return;
            }

            // The existing items are passed to the import service as the current state, so
            // imported rows can be matched against them.
            IList<IMessageItem> existingMessageItems = this.GetExistingMessageItems();

            IList<MessageItemImportExportInfo> messageItemInfoListFromExisting =
                MessageItemImportExportHelper.GetMessageItemInfoListForImport(existingMessageItems);

            // The import service's module list is cleared before each import, so modules left from
            // an earlier dialog are not reused.
            ImportMethodCleanup();

            IImportManager importManager = new ImportManagerImpl(typeof(MessageItemImportExportInfo));

            IList<MessageItemImportExportInfo> importedMessages =
                importService.Import<MessageItemImportExportInfo>(
                    messageItemInfoListFromExisting, 
                    MessageLibraryImportExportManager.s_FieldsOfInterest,
                    importManager, 
                    this.GetFullName, 
                    this.GetShortName, 
                    this.SetShortName,
                    this.ValidateProperty,
                    this.ImportOptions);

            // User settings are saved before the null check, so options changed in the dialog are
            // kept even when the import is cancelled or returns nothing.
            this.fileSettingsService.Value.SaveUserSettings(this.ImportOptions); //will save user preferences
            
            if (importedMessages == null)
            {
                return;
            }

            IList<IMessageItem> messagesToUpdate;

            // The helper decides which items are new or changed. Only those items are written to
            // the library.
            MessageItemImportExportHelper.UpdateAndCreateMessageItems(existingMessageItems, importedMessages, out messagesToUpdate);

            this.AddOrUpdateMessages(messagesToUpdate);
        }

        /// <summary>
        /// Export messages to a comma-separated-value file.
        /// </summary>
        public void ExportMessages()
        {
            IExportService exportService = ServiceContainerCF.GetServiceSafe<IExportService>();

            if (exportService == null)
            {
                return;
            }

            IEnumerable<IMessageItem> messageItemsToBeExported = this.GetMessageItemsToBeExported();

            List<MessageItemImportExportInfo> messageItemInfoList =
                MessageItemImportExportHelper.GetMessageItemInfoListForExport(messageItemsToBeExported);

            // Only groups that pass GetMessageItemsToBeExported are written, so messages in hidden
            // groups never reach the file.
            exportService.Export(messageItemInfoList, s_FieldsOfInterest, this.ExportOptions, false);

            this.fileSettingsService.Value.SaveUserSettings(this.ExportOptions); //will save user preferences
        }

        /// <summary>
        /// Gets the message items to be exported. Note that we do not export
        /// messages from the protected/invisible groups.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IMessageItem> GetMessageItemsToBeExported()
        {
            // The query is deferred. Group visibility is evaluated when the helper enumerates it,
            // not at this line.
            IEnumerable<IMessageGroup> visibleMesssageGroups =
                from @group in this.m_MessageLibrary.Groups
                where this.IsMessageGroupVisible(@group)
                select @group;

            IEnumerable<IMessageItem> messageItemsToBeExported =
                from @group in visibleMesssageGroups
                from message in @group.Messages
                select message;
            
            return messageItemsToBeExported;
        }

        private List<IMessageItem> GetExistingMessageItems()
        {
            List<IMessageItem> existingMessageItems = new List<IMessageItem>();

            foreach (IMessageGroup group in this.m_MessageLibrary.Groups)
            {
                foreach (IMessageItem message in group.Messages)
                {
                    existingMessageItems.Add(message);
                }
            }

            return existingMessageItems;
        }

        /// <summary>
        /// This function will return the group.{displayname} of the first line of the file (must be group!!!)         
        /// </summary>
        /// <param name="lineTokens">Tokens of the first line of the file</param>
        /// <returns>"group/displayname" if found. Otherwise, return empty string</returns>
        private string GetGroupDisplayName(ref Dictionary<string, string> lineTokens)
        {
            string groupDisplayName = string.Empty;
            string groupName;
            if (lineTokens.TryGetValue(MessageLibraryImportExportManager.GroupNameKeyName, out groupName))
            {
                // Only the last segment is kept, split on either '.' or '/'. For example,
                // "Plant.Line1/Alarms" gives "Alarms".
                groupDisplayName = groupName.Split(m_Separator).Last();
            }

            return groupDisplayName;
        }

        private static readonly char[] m_Separator = new char[] { '.', '/' };

        /// <summary>
        /// This function will return the group.{name} of the first line of the file  
        /// </summary>
        /// <param name="lineTokens">Tokens of the first line of the file</param>
        /// <returns>"group/name" if found. Otherwise, return empty string</returns>
        private string GetGroupName(ref Dictionary<string, string> lineTokens)
        {
            string groupNameWithSlash = string.Empty;

            string groupName;
            if (lineTokens.TryGetValue(GroupNameKeyName, out groupName))
            {
                // All segments but the last are rejoined with '/'. For example,
                // "Plant.Line1/Alarms" gives "Plant/Line1", and a single-segment "Alarms" gives
                // "".
                var subgroups = groupName.Split(m_Separator).ToList();

                subgroups.Remove(subgroups.Last());

                if (subgroups.Count > 0)
                {
                    groupNameWithSlash = string.Join("/", subgroups.ToArray());
                }
            }

            return groupNameWithSlash;
        }

        private void AdaptToEnglishLanguage(ref Dictionary<string, string> lineTokens)
        {
            // Missing keys are filled in, but keys already present are never overwritten. If
            // GroupName itself is missing, the derived value is "", and ValidateProperty then
            // rejects the line.
            if (!lineTokens.ContainsKey(GroupNameKeyName))
            {
                string groupName = GetGroupDisplayName(ref lineTokens);

                lineTokens[GroupNameKeyName] = groupName;
            }

            if (!lineTokens.ContainsKey(DisplayNameKeyName))
            {
                string groupName = GetGroupName(ref lineTokens);

                lineTokens[DisplayNameKeyName] = groupName;
            }
        }

        private string GetFullName(ref Dictionary<string, string> lineTokens)
        {
            // This must run first so that GroupName and DisplayName exist in the tokens before the
            // later lookups read them.
            AdaptToEnglishLanguage(ref lineTokens);

            string fullName = string.Empty;
            string shortName = GetShortName(ref lineTokens);
            string messageNumber = GetMessageNumber(ref lineTokens);

            if (!string.IsNullOrEmpty(shortName))
            {
                // The full name joins number and name. For example, StartValue "12" and Name
                // "Overheat" give "12.Overheat". A present but empty Name leaves the full name
                // empty.
                fullName = string.Format("{0}.{1}", messageNumber, shortName);
            }

            // The computed name is written back into the tokens, so the import service sees it
            // under the "FullName" key.
            lineTokens[@"FullName"] = fullName;

            return fullName;
        }

        private string GetShortName(ref Dictionary<string, string> lineTokens)
        {
            string shortName;

            // A missing Name column becomes "NA" and is stored, so later calls for the same line
            // read the same value.
            if (!lineTokens.TryGetValue(@"Name", out shortName))
            {
                shortName = @"NA";
                lineTokens[@"Name"] = shortName;
            }

            return shortName;
        }

        private string GetMessageNumber(ref Dictionary<string, string> lineTokens)
        {
            string messageNumber; 

            // A missing StartValue becomes "NA". It then fails the integer check in
            // ValidateProperty.
            if (!lineTokens.TryGetValue(@"StartValue", out messageNumber))
            {
                messageNumber = @"NA";
                lineTokens[@"StartValue"] = messageNumber;
            }

            return messageNumber;
        }

        private void SetShortName(ref Dictionary<string, string> lineTokens, string name)
        {
            lineTokens[@"Name"] = name;
        }

        private bool ValidateProperty(ref Dictionary<string, string> lineTokens, ref string warning, string propDispName)
        {
            // The indexer throws KeyNotFoundException when a key is absent, so these columns must
            // be in the tokens. GroupName is guaranteed only once GetFullName has run for the
            // line.
            if (string.IsNullOrEmpty(lineTokens[@"GroupName"]))
            {
                warning = @"Invalid line, group name should not be empty";
                return false;
            }

            if (string.IsNullOrEmpty(lineTokens[@"StartValue"]))
            {
                warning = @"Invalid line, Message Number is empty";
                return false;
            }

            if (string.IsNullOrEmpty(lineTokens[@"EndValue"]))
            {
                warning = @"Invalid line, message name is empty";
                return false;
            }

            try
            {
                // The result is discarded; the conversion is run only to see whether it throws.
                // Any exception marks the line invalid, and its message is included in the
                // warning.
                TypeConverterHelper.ConvertFromString(typeof(int), lineTokens[@"StartValue"]);
            }
            catch (Exception e)
            {
                warning = string.Format("Invalid line, the value {0} for {1} is not a valid integer. {2}. (Message Name: {3})",
                    @"StartValue", lineTokens[@"StartValue"], e.Message, lineTokens[@"GroupName"]);
                return false;
            }

            try
            {
                TypeConverterHelper.ConvertFromString(typeof(int), lineTokens[@"EndValue"]);
            }
            catch (Exception e)
            {
                warning = string.Format("Invalid line, the value {0} for {1} is not a valid integer. {2}. (Message Name: {3})",
                    @"EndValue", lineTokens[@"EndValue"], e.Message, lineTokens[@"GroupName"]);
                return false;
            }

            // Protection is checked last, so only lines that are otherwise valid are matched
            // against protected messages. A protected match fails without setting a warning.
            if (IsImporting(ref lineTokens) == false)
            {
                return false;
            }

            warning = "";
            return true;
        }

        /// <summary>
        /// Check if we need to import this message.
        /// To do this, we check that the line does not match a message item that is protected from editing.
        /// </summary>
        /// <param name="lineTokens">Tokens of the line</param>
        /// <returns></returns>
        private bool IsImporting(ref Dictionary<string, string> lineTokens)
        {
            string fullName = GetFullName(ref lineTokens);

            // A line with no full name cannot match any protected message, so it is let through.
            if (string.IsNullOrEmpty(fullName))
            {
                return true;
            }

            // An item counts as protected when the protectable-item service reports it as not
            // enabled. The list is rebuilt from the library for every line that is validated.
            IEnumerable<IMessageItem> protectedMessageItems = this.GetExistingMessageItems().Where(message => this.protectedItemService.Value.IsEnabled(message as IProtectableItem) == false);

            // This is true only when no protected item has exactly this full name, using the
            // default ordinal string comparison.
            return protectedMessageItems.All(message => message.Name != fullName);
        }

        /// <summary>
        /// Adds the or update messages. Create a groupname if the group does not exist.
        /// </summary>
        /// <param name="messages">The messages.</param>
        private void AddOrUpdateMessages(IList<IMessageItem> messages)
        {
            Dictionary<string, IMessageGroup> knownGroupsMap = this.GetExistsingGroups();

            foreach (IMessageItem message in messages)
            {
                IMessageGroup group;
                // When CreateNewMessageGroup fails it returns null, and that null is still stored
                // under the name. Later messages for the same group then skip creation and are
                // dropped by the null check.
                if (!knownGroupsMap.TryGetValue(message.GroupName, out group))
                {
                    group = this.CreateNewMessageGroup(message.GroupName);
                    // Keeping the new group in the map stops a second group with the same name
                    // being created for later rows in the same import.
                    knownGroupsMap.Add(message.GroupName, group);
                }

                if (group != null)
                {
                    this.AddOrUpdateMessageItem(group, message);
                }
            }
        }

        /// <summary>
        /// Finds the index of the message by its Name.
        /// </summary>
        /// <param name="group">The message group.</param>
        /// <param name="message">The message.</param>
        /// <returns>The index of the message item, -1 if not found.</returns>
        private int FindIndexOfMessageItemByName(IMessageGroup group, IMessageItem message)
        {
            int i = 0;

            foreach (IMessageItem item in group.Messages)
            {
                // Ordinal comparison makes names case-sensitive, so "Alarm" and "alarm" count as
                // different messages. The culture argument has no effect with this option.
                if (string.Compare(item.Name, message.Name, CultureInfo.CurrentCulture, CompareOptions.Ordinal) == 0)
               {
                    return i;
               }
                else
                {
                    i++;
                }
            }

            return -1;
        }

        /// <summary>
        /// Removes the message item from the given message group.
        /// </summary>
        /// <param name="group">The message group.</param>
        /// <param name="message">The message item.</param>
        /// <param name="container">The container, for removing the message item from the designer.</param>
        private void RemoveMessageItemFromMessageGroup(IMessageGroup group, IMessageItem message, IContainer container)
        {
            int index = this.FindIndexOfMessageItemByName(group, message);

            if (index != -1)
            {
               group.Messages.RemoveAt(index);
               container.Remove(message);
            }
        }

        private void RemoveLastMessageAndAdd(BindingList<IMessageItem> messages, string name, int startValue, int endValue)
        {
            // This assumes the list is not empty. An empty list would make the index -1 and throw.
            // AddOrUpdateMessageItem only calls it right after an Add.
            IMessageItem lastMessage = messages[messages.Count - 1];

            lastMessage.StartValue = startValue;
            lastMessage.EndValue = endValue;
        }

        /// <summary>
        /// Add or Update a message item to the given group.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="message">The message.</param>
        private void AddOrUpdateMessageItem(IMessageGroup group, IMessageItem message)
        {
            // The start value is captured here and the end value inside the try. Both are then
            // applied after the list changes, by RemoveLastMessageAndAdd.
            int startValue = message.StartValue;
            int endValue;

            IDesignerHost designerHost = this.DesignerHost;
            // Each message gets its own designer transaction, so each can be undone separately. A
            // failure shows a message box and cancels only that message, and the caller goes on
            // with the next one.
            DesignerTransaction transaction = designerHost.CreateTransaction("Import");

            try
            {
                try
                {
                    IContainer container = designerHost.Container;

                    endValue = message.EndValue;
                
                    group.Messages.Add(message);
               
                    // The item was just appended, so this removes the first item in the group
                    // whose Name matches ordinally. If an older item has that name, the older one
                    // is removed and the new one stays at the end. Otherwise the item just
                    // appended is removed, from both the group and the container.
                    this.RemoveMessageItemFromMessageGroup(group, message, container);
                    container.Add(message, message.Site.Name);
                
                    // This writes the imported range onto whichever item is now last in the group.
                    // The range values were read into locals before the Add and Remove calls, so
                    // they reach that item even though the item was swapped.
                    this.RemoveLastMessageAndAdd(group.Messages, message.Name, startValue, endValue);
                }
                catch (Exception exception)
                {
                    System.Windows.Forms.MessageBox.Show(exception.Message);
                    transaction.Cancel();
                    return;
                }

                transaction.Commit();
            }
            finally
            {
                if (transaction != null)
                {
                    ((IDisposable)transaction).Dispose();
                }
            }
        }

        /// <summary>
        /// Retrieves the existing groups and returns them within a dictionary of the group name and the group itself.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, IMessageGroup> GetExistsingGroups()
        {
            var knownGroupsMap = new Dictionary<string, IMessageGroup>();

            if (this.m_MessageLibrary != null)
            {
                foreach (IMessageGroup group in this.m_MessageLibrary.Groups)
                {
                    // Duplicate group names in the library would make Add throw an
                    // ArgumentException, so names are expected to be unique.
                    knownGroupsMap.Add(group.Name, group);
                }
            }

            return knownGroupsMap;
        }

        /// <summary>
        /// Creates a new MessageGroup and adds it to the message library and the designer host.
        /// In case of an error, the message box is displayed for feedback.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The new MessageGroup.</returns>
        internal IMessageGroup CreateNewMessageGroup(string name)
        {
            IDesignerHost designerHost = this.DesignerHost;
            MessageGroup messageGroup = new MessageGroup();
            messageGroup.MessageLibrary = this.m_MessageLibrary;
            messageGroup.Name = name;

            DesignerTransaction transaction = designerHost.CreateTransaction("Import GroupName " + messageGroup.Name);

            try
            {
                // An invalid name is replaced by a generated unique one. The group is still added
                // to the container under its original name first, and only renamed at line 521.
                if (!this.IsValidName(messageGroup.Name))
                {
                    name = this.CreateMessageGroupName(typeof(MessageGroup));
                }

                try
                {
                    this.m_MessageLibrary.Groups.Add(messageGroup);
                    designerHost.Container.Add(messageGroup, messageGroup.Name);
                    // The rename happens after the group is sited, so it goes through the
                    // container's naming rather than only setting the field.
                    messageGroup.Name = name;

                    transaction.Commit();
                }
                catch (Exception exception)
                {
                    System.Windows.Forms.MessageBox.Show(exception.Message);
                    transaction.Cancel();
                    return null;
                }
            }
            finally
            {
                if (transaction != null)
                {
                    ((IDisposable)transaction).Dispose();
                }
            }

            return messageGroup;
        }
        /// <summary>
        /// Determines whether a name is valid
        /// </summary>
        /// <param name="name">Name to validate</param>
        /// <returns>True if valid, false otherwise</returns>
        private bool IsValidName(string name)
        {
            return this.NameCreationService.IsValidName(name);
        }
        
        /// <summary>
        /// Creates a unique name for a component
        /// </summary>
        /// <param name="dataType">Type of component</param>
        /// <returns>Unique name</returns>
        private string CreateMessageGroupName(Type dataType)
        {
            return this.NameCreationService.CreateName(this.DesignerHost.Container, dataType);
        }

        private string CreateMessageGroupName(Type dataType, string baseName)
        {
            return this.NameCreationService.CreateName(this.DesignerHost.Container, dataType, baseName);
        }

        /// <summary>
        /// Gets a name creation service used to validate 
        /// whether a name is valid.
        /// </summary>
        private INameCreationService NameCreationService
        {
            get
            {
                if (this.m_NameCreationService == null)
                {
                    // The service is looked up on first use and cached. Later calls reuse the same
                    // instance.
                    m_NameCreationService = ServiceContainerCF.GetService<INameCreationService>();
                }

                return m_NameCreationService;
            }
        }

        /// <summary>
        /// Workaround for an import method that does not call Dispose after calling ShowDialog 
        /// </summary>
        private void ImportMethodCleanup()
        {
            IImportManagerService importManagerSvc = ServiceContainerCF.GetServiceSafe<IImportService>() as IImportManagerService;

            if (importManagerSvc != null)
            {
                if (importManagerSvc.ImportModules != null)
                {
                    importManagerSvc.ImportModules.Clear();
                    importManagerSvc.ImportModules = null;
                }
            }
        }

        /// <summary>
        /// Gets the import options for the import feature
        /// </summary>
        /// <value>The import options.</value>
        private IImportExportOptions ImportOptions => 
            this.messageImportOptions ?? (this.messageImportOptions = this.fileSettingsService.Value.LoadUserSettings<MessageImportOptions>());

        /// <summary>
        /// Gets the export options for the export feature
        /// </summary>
        /// <value>The export options.</value>
        private IImportExportOptions ExportOptions =>
            this.messageExportOptions ?? (this.messageExportOptions = this.fileSettingsService.Value.LoadUserSettings<MessageExportOptions>());

        private bool IsMessageGroupVisible(IMessageGroup messageGroup)
        {
            // The cast throws InvalidCastException for a group that is not an IProtectableItem.
            // Groups reported as not visible are left out of the export.
            return this.protectedItemService.Value.IsVisible((IProtectableItem)messageGroup);
        }

        /// <summary>
        /// The inner designer host
        /// </summary>
        private readonly IDesignerHost designerHost;
    }
}
