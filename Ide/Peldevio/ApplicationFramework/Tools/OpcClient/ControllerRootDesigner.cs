/*
 * Connects a designer's controller to a data source, adds and names its tags (data items), and
 * checks which tags stop being valid after the source changes. New tags get a unique name built
 * from a feature-dependent prefix or from the last existing tag. Changing the controller reads the
 * current settings, shows a selection dialog, and passes both the old and the chosen settings to
 * ApplyControllerSettings. That method rewrites the container's connection fields and
 * reinitialises it. FindInvalidDataItems then chooses a validation path, and any tags it flags are
 * listed in a dialog. Services are fetched from ServiceContainerCF, some lazily and some on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;
using Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public abstract class ControllerRootDesigner : DesignerBase
    {
        /// <summary>
        /// Controller whose DataItemBases list supplies the last tag used for naming and the order
        /// used by GetNextDataItem; derived designers provide it.
        /// </summary>
        protected abstract IControllerBase Controller { get; }

        private static readonly ILog Log = LogManager.GetLogger(typeof(ControllerRootDesigner));

        /// <summary>
        /// Handle of the progress task currently open through BeginProgressTask, kept so that a
        /// later call can end it.
        /// </summary>
        private IProgressTask m_ProgressTask;

        /// <summary>
        /// These three services are resolved only on first Value access, not in the constructor.
        /// </summary>
        private readonly ILazy<IProtectableItemServiceIde> m_ProtectableItemService;

        private readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityService;

        private readonly ILazy<IDriverLicenseServiceIde> m_DriverLicenseService;

        /// <summary>
        /// Resolved again on every access and may be null, so callers use the null-conditional
        /// operator.
        /// </summary>
        private IMessageBoxServiceIde MessageBoxService => ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

        private IFeatureSecurityServiceIde FeatureSecurityService => m_FeatureSecurityService.Value;

        public ControllerRootDesigner(Type designerType)
            : base(designerType)
        {
            m_ProtectableItemService = ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>();
            m_FeatureSecurityService = ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>();
            m_DriverLicenseService = ServiceContainerCF.GetServiceLazy<IDriverLicenseServiceIde>();
        }

        /// <summary>
        /// With the feature active every default name starts with "Data_", otherwise with "Tag_".
        /// </summary>
        private string DefaultTagNamePrefix => FeatureSecurityService.IsActivated<UseOnlyDefaultNamesForTagsFeature>() ? "Data_" : "Tag_";

        private void BeginProgressTask(string text)
        {
            // Ends any task still open before starting another, so at most one task is held in
            // m_ProgressTask.
            m_ProgressTask?.End();
            IInformationProgressService service = ServiceContainerCF.GetService<IInformationProgressService>();
            m_ProgressTask = service.BeginTask(text, false, null, true);
        }

        private void EndProgressTask()
        {
            m_ProgressTask?.End();
        }

        internal virtual IDataItemBase CreateDataItem<T>(string dataItemName) where T : IDataItemBase, new()
        {
            return CreateAndInitNewDataItem<T>(dataItemName);
        }

        /// <summary>
        /// With the feature active the last tag is ignored and the default prefix is used.
        /// Otherwise the new name is derived from the last tag in the list, and the default prefix
        /// is used only when the list is empty.
        /// </summary>
        internal virtual IDataItemBase CreateDataItem<T>() where T : IDataItemBase, new()
        {
            if (FeatureSecurityService.IsActivated<UseOnlyDefaultNamesForTagsFeature>())
            {
                return CreateAndInitNewDataItem<T>(string.Empty);
            }
            IDataItemBase dataItemBase = Controller.DataItemBases.LastOrDefault();
            if (dataItemBase == null)
            {
                return CreateAndInitNewDataItem<T>(string.Empty);
            }
            return CreateAndInitNewDataItem<T>(dataItemBase);
        }

        /// <summary>
        /// An empty or null name falls back to DefaultTagNamePrefix. Each suffix is appended to the
        /// starting name rather than to the previous attempt: if "Tag_" is taken, the loop tries
        /// "Tag_4", then "Tag_5", and so on until IsUniqueName accepts one.
        /// </summary>
        protected IDataItemBase CreateAndInitNewDataItem<T>(string name) where T : IDataItemBase, new()
        {
            IDataItemBase dataItemBase = CreateNewDataItem<T>();
            if (string.IsNullOrEmpty(name))
            {
                name = DefaultTagNamePrefix;
            }
            dataItemBase.Name = name;
            for (int i = 4; !IsUniqueName(dataItemBase.Name); i++)
            {
                dataItemBase.Name = $"{name}{i}";
            }
            return dataItemBase;
        }

        /// <summary>
        /// Returns a name without creating a tag. The base name is the last tag's name, or the
        /// default prefix when the controller has no tags, and the name creation service makes it
        /// unique within the designer container.
        /// </summary>
        public string CreateUniqueTagName()
        {
            IDataItemBase dataItemBase = Controller.DataItemBases.LastOrDefault();
            string baseName = ((dataItemBase != null) ? dataItemBase.Name : DefaultTagNamePrefix);
            return GetNameCreationService().CreateName(DesignerHost.Container, baseName);
        }

        protected abstract IDataItemBase CreateNewDataItem<T>() where T : IDataItemBase, new();

        /// <summary>
        /// The base item must not be null because its Name is read. CreateDataItem&lt;T&gt;() only
        /// calls this overload after checking for that.
        /// </summary>
        protected virtual IDataItemBase CreateAndInitNewDataItem<T>(IDataItemBase baseItem) where T : IDataItemBase, new()
        {
            IDataItemBase dataItemBase = CreateNewDataItem<T>();
            // The return value is discarded. DesignerHost is then read directly for the container
            // that the name creation service checks for uniqueness.
            GetDesignerHost();
            INameCreationService nameCreationService = GetNameCreationService();
            dataItemBase.Name = nameCreationService.CreateName(DesignerHost.Container, baseItem.Name);
            return dataItemBase;
        }

        /// <summary>
        /// The changing and changed notifications are paired around the add, and the changed
        /// notification is raised only when the add succeeds. A failed add returns false after only
        /// the changing notification.
        /// </summary>
        internal bool AddNewDataItem(IDataItemBase item, string name, string itemID)
        {
            FireComponentChanging(Controller, "DataItemBases");
            OpcClientManager opcClientManager = new OpcClientManager(Controller, GetDesignerHost());
            if (AddDataItem(opcClientManager, item, name, itemID))
            {
                FireComponentChanged(Controller, "DataItemBases", null, item);
                return true;
            }
            return false;
        }

        protected virtual bool AddDataItem(OpcClientManager opcClientManager, IDataItemBase dataItem, string name, string itemID)
        {
            return opcClientManager.AddDataItem(dataItem, name, itemID);
        }

        /// <summary>
        /// Returns the tag that follows the one named name in list order. Private global tags
        /// created by another project are skipped both as candidates and as the match. For example,
        /// with tags A, B (private, foreign) and C, asking for A returns C. The result is null when
        /// name is not found or its tag is the last visible one.
        /// </summary>
        internal IDataItemBase GetNextDataItem(string name)
        {
            bool isNameFound = false;
            using (IEnumerator<IDataItemBase> enumerator = Controller.DataItemBases.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IDataItemBase current = enumerator.Current;
                    // The protectable-item check runs only for private global tags, and the tag is
                    // cast to IProtectableItem for that call.
                    if (IsPrivateGlobalDataItem(current) && !m_ProtectableItemService.Value.IsCreatedByCurrentProject(current as IProtectableItem))
                    {
                        continue;
                    }
                    if (isNameFound)
                    {
                        return current;
                    }
                    if (current.Name == name)
                    {
                        isNameFound = true;
                    }
                }
            }
            return null;
        }

        private static bool IsPrivateGlobalDataItem(IDataItemBase dataItem)
        {
            if (dataItem is IGlobalDataItem globalDataItem && !globalDataItem.IsPublic)
            {
                return true;
            }
            return false;
        }

        internal bool ChangeController()
        {
            // Uses the designer's root component as the container. If the root is not an
            // IDataSourceContainer the argument is null.
            return ChangeController(DesignerHost.RootComponent as IDataSourceContainer);
        }

        internal bool ChangeController(IDataSourceContainer dataSourceContainer)
        {
            try
            {
                // The current settings are captured before the dialog so that FindInvalidDataItems
                // can compare the old driver with the chosen one.
                IProjectSettings controllerSettings = GetControllerSettings(dataSourceContainer, null);
                IProjectSettings projectSettings = ShowControllerSelection(dataSourceContainer, null);
                if (projectSettings == null)
                {
                    // Cancelling the dialog leaves the container untouched.
                    return false;
                }
                ApplyControllerSettings(controllerSettings, projectSettings, dataSourceContainer);
                FireObjectChanged(dataSourceContainer);
            }
            catch (Exception ex)
            {
                // Any exception, from the dialog or from applying the settings, is shown as a
                // message box (when that service exists) and reported as false.
                MessageBoxService?.Show(ex.Message);
                return false;
            }
            return true;
        }

        internal IProjectSettings ShowControllerSelection(IDataSourceContainer dataSourceContainer, ITerminal terminal)
        {
            ControllerSelectionWindow controllerSelectionWindow = new ControllerSelectionWindow();
            // The dialog opens prefilled with the container's current connection.
            controllerSelectionWindow.ProjectSettings = GetControllerSettings(dataSourceContainer, terminal);
            IWindowService service = ServiceContainerCF.GetService<IWindowService>();
            if (service != null)
            {
                service.SetOwner(controllerSelectionWindow);
            }
            controllerSelectionWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            bool? dialogResult = controllerSelectionWindow.ShowDialog();
            // Settings are returned only for a true dialog result. False or null both count as
            // cancel.
            if (dialogResult.GetValueOrDefault())
            {
                return controllerSelectionWindow.ProjectSettings;
            }
            return null;
        }

        /// <summary>
        /// Returns null when no controller manager service is registered. The terminal comes from
        /// the argument, or else from the current target when one exists. All three connection
        /// strings start empty, so only the branch matching the data source type fills one.
        /// </summary>
        public IProjectSettings GetControllerSettings(IDataSourceContainer controller, ITerminal terminal)
        {
            IControllerManagerService serviceSafe = ServiceContainerCF.GetServiceSafe<IControllerManagerService>();
            if (serviceSafe == null)
            {
                return null;
            }
            IProjectSettings projectSettings = new ProjectSettings();
            if (terminal != null)
            {
                projectSettings.Terminal = terminal;
            }
            else
            {
                ITargetService serviceSafe2 = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (serviceSafe2 != null && serviceSafe2.CurrentTargetInfo != null)
                {
                    projectSettings.Terminal = serviceSafe2.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
                }
            }
            projectSettings.DataSourceType = controller.DataSourceType;
            projectSettings.OpcUaUrl = string.Empty;
            projectSettings.Node = string.Empty;
            projectSettings.OPCServerName = string.Empty;
            IControllerProtocol controllerProtocol;
            // GEN2 drivers are looked up by their initialization string, and all other formats by
            // the Driver name.
            if (controller.DriverFormat == DriverFormat.GEN2)
            {
                controllerProtocol = serviceSafe.GetGEN2Controller(controller.DriverInitializationString);
            }
            else
            {
                controllerProtocol = serviceSafe.GetControllersProtocol(controller.Driver);
            }
            // A controller whose protocol cannot be resolved gets settings with no drivers.
            if (controller.DataSourceType == DataSourceType.Controller && controllerProtocol != null)
            {
                projectSettings.Drivers.Add(controllerProtocol);
            }
            else if (controller.DataSourceType == DataSourceType.OPC)
            {
                projectSettings.OPCServerName = controller.ServerName;
                projectSettings.Node = controller.Node;
            }
            else if (controller.DataSourceType == DataSourceType.DataSourceOpcUaExternal)
            {
                projectSettings.OpcUaUrl = controller.Url;
            }
            return projectSettings;
        }

        internal IDataSourceContainer SelectController(IDataSourceContainer dataSourceContainer)
        {
            IProjectSettings projectSettings = ShowControllerSelection(dataSourceContainer, null);
            if (projectSettings == null)
            {
                return null;
            }
            // Passing null as the old settings makes FindInvalidDataItems return an empty list, so
            // choosing a controller this way never shows the invalid-tags dialog.
            ApplyControllerSettings(null, projectSettings, dataSourceContainer);
            return dataSourceContainer;
        }

        /// <summary>
        /// Returns null and changes nothing when newProject is null. Otherwise it clears every
        /// connection field and then fills only those needed by the new data source type.
        /// </summary>
        internal IProjectSettings ApplyControllerSettings(IProjectSettings oldProject, IProjectSettings newProject, IDataSourceContainer dataSourceContainer)
        {
            if (newProject == null)
            {
                return null;
            }
            IBindingList invalidDataItems = new BindingList<IDataItem>();
            // The old type is kept before being overwritten. IsDataSourceTypeChanged needs it
            // first, and ChangeDataItemsPrefix receives it later.
            DataSourceType dataSourceType = dataSourceContainer.DataSourceType;
            dataSourceContainer.DriverFormat = DriverFormat.NONE;
            dataSourceContainer.IsDataSourceTypeChanged = dataSourceType != newProject.DataSourceType;
            dataSourceContainer.DriverInitializationString = string.Empty;
            dataSourceContainer.DataSourceType = newProject.DataSourceType;
            dataSourceContainer.ServerName = string.Empty;
            dataSourceContainer.Url = string.Empty;
            dataSourceContainer.Node = string.Empty;
            dataSourceContainer.Driver = string.Empty;

            // Only the first driver is used. If the new type's required value is absent (no
            // driver, no OPC server name, or no URL), the container is left cleared with the new
            // type, and it is neither reinitialised nor validated.
            if (newProject.DataSourceType == DataSourceType.Controller && newProject.Drivers.Count > 0)
            {
                // Controller sources always name this fixed library as their server.
                dataSourceContainer.ServerName = "Resources/LogicDriver.dll";
                dataSourceContainer.Driver = newProject.Drivers[0].ProgId;
                dataSourceContainer.DriverInitializationString = newProject.Drivers[0].DriverInitializationString;
                dataSourceContainer.DriverFormat = newProject.Drivers[0].DriverFormat;
                dataSourceContainer.TargetInfoString = new TargetSystemInformation().ToString();
                dataSourceContainer.Init();
                // Prefixes are adjusted before validation, so tags are checked under their new
                // prefix.
                using (InformationProgressService.BeginTask(TextsIde.ValidationTags, true, null, true))
                {
                    dataSourceContainer.ChangeDataItemsPrefix(dataSourceType);
                    invalidDataItems = FindInvalidDataItems(oldProject, newProject, dataSourceContainer);
                }
            }
            else if (newProject.DataSourceType == DataSourceType.OPC && !string.IsNullOrEmpty(newProject.OPCServerName))
            {
                // The outer task covers creating the server connection through Init, and the inner
                // task covers tag validation.
                using (InformationProgressService.BeginTask(TextsIde.CreatingOPCServer, true, null, true))
                {
                    dataSourceContainer.Node = newProject.Node;
                    dataSourceContainer.ServerName = newProject.OPCServerName;
                    dataSourceContainer.Init();
                    using (InformationProgressService.BeginTask(TextsIde.ValidationTags, true, null, true))
                    {
                        dataSourceContainer.ChangeDataItemsPrefix(dataSourceType);
                        invalidDataItems = FindInvalidDataItems(oldProject, newProject, dataSourceContainer);
                    }
                }
            }
            else if (newProject.DataSourceType == DataSourceType.DataSourceOpcUaExternal && !string.IsNullOrEmpty(newProject.OpcUaUrl))
            {
                using (InformationProgressService.BeginTask(TextsIde.CreatingOPCServer, true, null, true))
                {
                    dataSourceContainer.Url = newProject.OpcUaUrl;
                    dataSourceContainer.Init();
                    using (InformationProgressService.BeginTask(TextsIde.ValidationTags, true, null, true))
                    {
                        dataSourceContainer.ChangeDataItemsPrefix(dataSourceType);
                        invalidDataItems = FindInvalidDataItems(oldProject, newProject, dataSourceContainer);
                    }
                }
            }
            ShowInvalidDataItems(invalidDataItems);
            return newProject;
        }

        private void ShowInvalidDataItems(IBindingList invalidDataItems)
        {
            if (invalidDataItems.Count != 0)
            {
                new InvalidDataItemsDialog
                {
                    InvalidDataItems = invalidDataItems
                }.ShowDialog();
            }
        }

        /// <summary>
        /// Returns an empty list when either settings object is null. Settings without drivers take
        /// the OPC path, which forces a connection update and reports unconnected tags. Otherwise
        /// every tag is validated, unless the driver is judged unchanged.
        /// </summary>
        internal IBindingList FindInvalidDataItems(IProjectSettings projectBefore, IProjectSettings projectAfter, IDataSourceContainer dataSourceContainer)
        {
            BindingList<IDataItem> bindingList = new BindingList<IDataItem>();
            if (projectAfter == null || projectBefore == null)
            {
                return bindingList;
            }
            if (projectAfter.Drivers.Count == 0)
            {
                return GetInvalidDataItemsInOPCServer(dataSourceContainer);
            }
            bool isSameDriver = false;
            // If the old settings had no driver, isSameDriver stays false and all tags are
            // validated.
            if (projectBefore.Drivers.Count > 0)
            {
                IControllerProtocol controllerProtocol = projectAfter.Drivers[0];
                IControllerProtocol controllerProtocol2 = projectBefore.Drivers[0];
                // The new driver's format alone decides the comparison: MPD drivers are compared
                // by ProgId, and others by initialization string under culture-sensitive
                // comparison.
                if (projectAfter.Drivers[0].DriverFormat == DriverFormat.MPD)
                {
                    isSameDriver = controllerProtocol.ProgId == controllerProtocol2.ProgId;
                }
                else
                {
                    isSameDriver = controllerProtocol.DriverInitializationString.Equals(controllerProtocol2.DriverInitializationString, StringComparison.CurrentCulture);
                }
            }
            if (!isSameDriver)
            {
                return GetInvalidDataItems(dataSourceContainer);
            }
            return bindingList;
        }

        private IInformationProgressService InformationProgressService => ServiceContainerCF.GetService<IInformationProgressService>();

        public IBindingList GetInvalidDataItemsInOPCServer(IDataSourceContainer controller)
        {
            controller.UpdateDataItemsConnection(force: true);
            return new BindingList<IDataItem>(controller.FindUnconnectedDataItems());
        }

        /// <summary>
        /// Assumes the container is an IControllerBase and each tag an IDataItem; otherwise the
        /// cast throws. With no DataSource every tag is skipped and the list stays empty.
        /// </summary>
        internal IBindingList GetInvalidDataItems(IDataSourceContainer dataSourceContainer)
        {
            BindingList<IDataItem> bindingList = new BindingList<IDataItem>();
            foreach (IDataItemBase dataItemBase in ((IControllerBase)dataSourceContainer).DataItemBases)
            {
                IDataItem dataItem = (IDataItem)dataItemBase;
                if (dataSourceContainer.DataSource == null)
                {
                    continue;
                }
                try
                {
                    string lpUnitsBuffer = string.Empty;
                    // The units text returned through the out parameter is not used.
                    if (!dataSourceContainer.DataSource.ValidateIO(dataItem.ItemID, out lpUnitsBuffer))
                    {
                        bindingList.Add(dataItem);
                    }
                }
                catch (Exception ex)
                {
                    // A tag whose validation throws is logged at debug level and is not listed as
                    // invalid.
                    Log.Debug("GetInvalidDataItems exception", ex);
                }
            }
            return bindingList;
        }

        /// <summary>
        /// Refreshes the container's project item when an item finder exists, then asks for a
        /// notification covering all objects, not only modified ones.
        /// </summary>
        public void FireObjectChanged(IDataSourceContainer controller)
        {
            IProjectItemFinder serviceSafe = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (serviceSafe != null)
            {
                serviceSafe.GetProjectItem(controller).FireItemChanged();
            }
            ServiceContainerCF.GetServiceSafe<IObjectNotificationService>()?.NotifyObjectChanged(onlyModifiedObjects: false);
        }
    }
}
