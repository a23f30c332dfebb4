/*
 * Creates a new project from the settings chosen by the user, fills it with default content and
 * saves it, and also holds the save routine used afterwards. NewProject checks the settings and
 * builds an empty project. OpenProjectCore then copies the name, folder and target terminal into
 * it, and InitializeProject adds the default designers, devices, data source containers and the
 * data log folder. While this runs, IsProjectLoading stays true. Afterwards the project is saved,
 * and it is only reported as opened if that save succeeds. TerminalMemorySize is shared state that
 * is refreshed from the current target both when opening and before each save.
 */
using Core.Api.Service;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Interfaces.SNTP;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.DateTimeEdit;
using Peldevio.ApplicationFramework.Tools.Localization;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using static Peldevio.ApplicationFramework.Tools.Screen.ScreenManager;
using Core.Api.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        #region IProjectManager Interface

        protected bool? NewProject(IProjectSettings projectSettings, bool showUI)
        {
            // Null settings pass this check and lead to a project with default name, path and
            // target. Settings whose terminal is missing or belongs to the ControlPanel group are
            // rejected with a message box.
            if (projectSettings != null && (projectSettings.Terminal == null || projectSettings.Terminal.PanelTypeGroup == PanelTypeGroup.ControlPanel))
            {
                messageBoxService.Value.Show(
                    TextsIde.ProjectManager_UnsupportedProject,
                    Resources.Texts.TextsIde.Error,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Stop,
                    PeldevioDialogResult.OK);
                return false;
            }

            try
            {
                // IsProjectLoading stays true for the whole build and is reset in the finally
                // block, so it is cleared even if creation or initialization throws.
                IsProjectClosing = false;
                IsProjectLoading = true;
                Project = projectFactory.CreateProject();
                // Type description providers are set up after the project object exists and before
                // any designer is added by the initialization below.
                ServiceContainerCF.GetService<ITypeListService>().SetupTypeDescriptionProviders();
                OpenProjectCore(projectSettings);
                InitializeProject(projectSettings, false);
            }
            finally
            {
                IsProjectLoading = false;
            }

            // The change notification, code generation and explorer refresh run only after loading
            // ends, so they see the fully initialized project.
            Project.FireItemChanged();
            GenerateCodeForDesignerProjectItems();
            InitializeProjectExplorerAfterProjectOpen();
            FireProjectCreated();
            // The new project is saved at once. If that save fails, the project is discarded and
            // FireProjectOpened is never raised, so listeners only hear about a project that
            // exists on disk.
            if (SaveProject())
            {
                FireProjectOpened(true);
            }
            else
            {
                Project = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when there is no project or nothing is dirty. When _forceSaveAs is set, the
        /// result of the Save As path is returned instead.
        /// </summary>
        public bool SaveProject()
        {
            //No project, nothing to save.
            if (Project == null)
            {
                return true;
            }

            //Not dirty, nothing changed.
            if (!IsProjectDirty)
            {
                return true;
            }

            if (_forceSaveAs)
            {
                return projectMgr.SaveProjectAs(null);
            }

            // The folder is created on first save because SetProjectFolderPath only computes the
            // path and never creates it.
            if (!Directory.Exists(Project.FolderPath))
            {
                Directory.CreateDirectory(Project.FolderPath);
            }

            // Refreshes TerminalMemorySize from the current target before the project is written.
            UpdateTargetInfo();

            // The progress task is disposed when the using block ends, so the progress display
            // closes after DoSaveProject returns.
            using (IProgressTask progress = ServiceContainerCF.GetService<IInformationProgressService>()
                .BeginTask(Resources.Texts.TextsIde.SavingProjectMessage, true, null, true))
            {
                DoSaveProject();
            }

            return true;
        }

        /// <summary>
        /// The order matters here: SetCurrentTarget must run before UpdateTargetInfo, which reads
        /// the target it has just set. With null settings, each setter returns early and only the
        /// current target's values and the defaults apply.
        /// </summary>
        private void OpenProjectCore(IProjectSettings projectSettings)
        {
            SetProjectName(projectSettings);
            SetProjectFolderPath(projectSettings);
            SetCurrentTarget(projectSettings);
            UpdateTargetInfo();
            if (!this.Project.Terminal.IsPC)
            {
                HandleExecutableProjectSettings();
            }

            if (projectSettings != null)
            {
                // The terminal from the settings overrides the memory size that was just read from
                // the current target.
                SetTargetInfoValues(projectSettings.Terminal);
            }

            // With no settings, the mode falls back to the enum member whose value is 1.
            this.Project.GraphicsQualityMode = (GraphicsQualityMode)((projectSettings != null) ? (int)projectSettings.GraphicsQualityMode : 1);
        }


        /// <summary>
        /// Does nothing while no current target is set. Otherwise it takes the memory size from the
        /// target's terminal description.
        /// </summary>
        private void UpdateTargetInfo()

        {

            if (TargetService.CurrentTargetInfo != null)

            {

                SetTargetInfoValues(TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>());

            }

        }


        /// <summary>
        /// A null terminal leaves TerminalMemorySize unchanged.
        /// </summary>
        private void SetTargetInfoValues(ITerminal terminal)

        {

            if (terminal == null)

            {

                return;

            }


            TerminalMemorySize = terminal.InternalMemorySize;

        }


        private void SetProjectName(IProjectSettings settings)

        {

            if (settings == null)

            {

                return;

            }


            this.Project.Name = settings.Name;

        }

        private void SetProjectFolderPath(IProjectSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            
            // For example, Location "Projects" and Name "Demo" give "Projects\Demo". The data log
            // folder below is built from the same two parts.
            var projectFolderPath = Path.Combine(settings.Location, settings.Name);
            this.Project.FolderPath = projectFolderPath;
        }

        private void SetCurrentTarget(IProjectSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            // Replaces the terminal description on the shared current target, so later reads of
            // the target return the chosen terminal.
            TargetService.CurrentTargetInfo.TerminalDescription = (ITerminalDescription)settings.Terminal;
        }

        /// <summary>
        /// Runs only when rub() returns true, and returns whether anything was added or changed.
        /// isUndoRedo is only passed on to ApplyFontSettings.
        /// </summary>
        private bool InitializeProject(IProjectSettings projectSettings, bool isUndoRedo)
        {
            var isDirty = false;
            if (rub())
            {
                isDirty |= CreateDefaultScreenOfProject();
                isDirty |= CreateDevicesFolderOfProject();
                if (projectSettings != null)
                {
                    CreateDataSourceContainerOfProject(projectSettings);
                    CreateDataLogFileDirectoryOfProject(Path.Combine(projectSettings.Location, projectSettings.Name));
                    SetTimeSyncSettings();
                    ApplyFontSettings(projectSettings, isUndoRedo);
                    // Any non-null settings mark the project dirty, whether or not the steps above
                    // changed anything.
                    isDirty |= true;
                }
                else
                {
                    // Without settings, the data log folder is placed under the path the project
                    // already has.
                    CreateDataLogFileDirectoryOfProject(this.Project.FolderPath);
                }
            }

            return isDirty;
        }

        private void SetTimeSyncSettings()
        {
            // Time sync is configured only when the IDE option exists and is enabled, and only
            // when the project contains an SNTP client item whose contained object implements
            // ISntpClientRootComponent.
            var clockSyncOption = this.ideOptionsService.Value.GetOption<TimeSynchronizationOption>();
            if (clockSyncOption is null || !clockSyncOption.EnableTimeSync)
            {
                return;
            }

            var sntpDesignerItem = this.ProjectItemFinder.GetProjectItems(typeof(Peldevio.ApplicationFramework.Tools.SNTP.SntpClientRootComponent)).FirstOrDefault() as IDesignerProjectItem;
            if (sntpDesignerItem?.ContainedObject is not ISntpClientRootComponent sntpClient)
            {
                return;
            }

            // Sets a fixed NTP pool host name and turns the client on.
            sntpClient.ServerName = "0.beevik-ntp.pool.ntp.org";
            sntpClient.IsEnabled = true;
        }

        /// <summary>
        /// Adds one designer for each registered designer type that is marked LoadOnStartup, is not
        /// already in the project, supports headless mode when the project is headless, and is
        /// addable. It returns true if at least one was added.
        /// </summary>
        private bool CreateDefaultScreenOfProject()
        {
            var isDirty = false;
            var typeListService = base.GetService<ITypeListService>();
            var designersInfo = typeListService.GetDesigners();
            IDesignerProjectItem newDesigner = null;
            foreach (var designerInfo in designersInfo)
            {
                if (!designerInfo.Metadata.LoadOnStartup)
                {
                    continue;
                }

                if (IsExistInProjectItemOfType(((ITypeInfo)designerInfo).Type))
                {
                    continue;
                }
                
                if (this.Project.IsHeadless && !designerInfo.Metadata.SupportsHeadless)
                {
                    continue;
                }

                if (!typeListService.IsDesignerTypeAddable(((ITypeInfo)designerInfo).Type))
                {
                    continue;
                }

                newDesigner = AddNewDesigner(((ITypeInfo)designerInfo).Type, false, designerInfo.Metadata.AlwaysHidden);
                // Only the screen designer type becomes the startup screen, named after the
                // designer that was just created.
                if (((ITypeInfo)designerInfo).Type == typeof(Screen.ScreenDesign.Screen))
                {
                    this.Project.StartupScreen = newDesigner.Name;
                }

                isDirty = true;
            }

            return isDirty;
        }

        private bool CreateDevicesFolderOfProject()
        {
            return base.GetService<IDeviceManagerService>().CreateDefaultDevices();
        }

        private void CreateDataSourceContainerOfProject(IProjectSettings projectSettings)
        {
            var typeListService = base.GetService<ITypeListService>();
            // Each required item is a type name string. A name that Type.GetType cannot resolve, a
            // type with no designer info, or a type already present is skipped, so running this
            // twice adds nothing new.
            foreach (var requiredDesignerItemTypeStr in projectSettings.Terminal.RequiredDesignerItems)
            {
                var requiredDesignerItemType = Type.GetType(requiredDesignerItemTypeStr);
                if (requiredDesignerItemType == null)
                {
                    continue;
                }

                var designerInfo = typeListService.GetDesignerInfo(requiredDesignerItemType);
                if (designerInfo == null)
                {
                    continue;
                }

                if (IsExistInProjectItemOfType(((ITypeInfo)designerInfo).Type))
                {
                    continue;
                }

                AddNewDesigner(((ITypeInfo)designerInfo).Type, false, designerInfo.Metadata.AlwaysHidden);
            }
        }

        private void CreateDataLogFileDirectoryOfProject(string projectFolerPath)
        {
            // Creates the data log subfolder under the given project path if it is missing, and
            // leaves an existing one untouched.
            var dataLogDirPath = Path.Combine(projectFolerPath, DataLogFileConst.DataLogFileDirectoryName);
            if (!this.DirectoryHelper.Exists(dataLogDirPath))
            {
                this.DirectoryHelper.CreateDirectory(dataLogDirPath);
            }
        }

        /// <summary>
        /// Null or empty names return false. Otherwise the name counts as a default if it matches,
        /// ignoring case under the current culture, either the base name or the group name of any
        /// registered designer type, or the literal "HardwareInformation".
        /// </summary>
        private static bool IsDefaultDeviceName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            foreach (var designerInfo in Core.Api.Service.ServiceContainerCF.GetService<ITypeListService>().GetDesigners())
            {
                var defaultNameWithoutGorup = DesignerProjectItem.GetBaseNameFromType(((ITypeInfo)designerInfo).Type);
                var defaultNameWithGroup = DesignerProjectItem.GetGroupNameFromType(((ITypeInfo)designerInfo).Type);
                if (!name.Equals(defaultNameWithoutGorup, StringComparison.CurrentCultureIgnoreCase) && !name.Equals(defaultNameWithGroup, StringComparison.CurrentCultureIgnoreCase))
                {
                    continue;
                }

                return true;
            }

            if (name.Equals("HardwareInformation", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Asks each top-level project item whether the name exists, passing the item itself, and
        /// stops at the first match. It returns false when there is no project or no items.
        /// </summary>
        private bool ScreenAlreadyExists(string screenName)
        {
            if (this.Project != null && this.Project.ProjectItems != null)
            {
                var items = this.Project.ProjectItems;
                for (var i = 0; i < items.Length; i++)
                {
                    var item = items[i];
                    if (!((IProjectItem)item).NameExists((IProjectItem)item, screenName))
                    {
                        continue;
                    }

                    return true;
                }
            }

            return false;
        }

        private bool IsExistInProjectItemOfType(Type type)
        {
            // Compares exact runtime types, so an item of a derived type does not count as
            // present.
            return base.GetService<IProjectItemFinder>().GetProjectItem(x => x.GetType() == type) != null;
        }

        /// <summary>
        /// OPC and Modbus are the only source types treated as external here.
        /// </summary>
        private bool IsExternalDataSource(DataSourceType sourceType)
        {
            return sourceType == DataSourceType.OPC || sourceType == DataSourceType.Modbus;
        }

        /// <summary>
        /// For an external source type, one data source container designer is added. Otherwise, one
        /// is added per configured driver, and none during undo/redo. For example, two drivers with
        /// a non-external type add two containers. Target info and container initialization are
        /// also skipped during undo/redo.
        /// </summary>
        private void ApplyFontSettings(IProjectSettings projectSettings, bool isUndoRedo)
        {
            if (projectSettings == null)
            {
                return;
            }

            var fontDesignerTypes = new List<DesignerProjectItem>();
            if (IsExternalDataSource(projectSettings.DataSourceType))
            {
                fontDesignerTypes.Add(AddNewDataSourceContainerDesigner());
            }
            else if (!isUndoRedo)
            {
                for (var i = 0; i < projectSettings.Drivers.Count; i++)
                {
                    fontDesignerTypes.Add(AddNewDataSourceContainerDesigner());
                }
            }

            if (!isUndoRedo)
            {
                ApplyTargetInfo(projectSettings);
                OpeningInitializeDataSourceContainers();
            }
        }

        private IDataSourceContainer[] AllDataSourceContainers
        {
            get
            {
                // Returns null when the global reference service is not registered.
                var globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
                if (globalReferenceService == null)
                {
                    return null;
                }

                return globalReferenceService.GetObjects<IDataSourceContainer>(false);
            }
        }

        /// <summary>
        /// Calls Init on every container. For external containers, each Init is wrapped in its own
        /// progress task, so the user sees progress while that container is created.
        /// </summary>
        private void OpeningInitializeDataSourceContainers()
        {
            var allDataSources = this.AllDataSourceContainers;
            for (var i = 0; i < allDataSources.Length; i++)
            {
                var dataSourceCnt = allDataSources[i];
                if (IsExternalDataSource(dataSourceCnt.DataSourceType))
                {
                    BeginTask(Resources.Texts.TextsIde.CreatingOPCServer);
                }

                dataSourceCnt.Init();

                if (IsExternalDataSource(dataSourceCnt.DataSourceType))
                {
                    EndTask();
                }
            }
        }

        private void ApplyTargetInfo(IProjectSettings projectSettings)
        {
            // When the container count equals the driver count, each container takes its own
            // driver. Otherwise, the source type chooses which setter fills the containers.
            if (this.AllDataSourceContainers.Length == projectSettings.Drivers.Count)
            {
                SetTargetDataSources(projectSettings);
            }
            else if (projectSettings.DataSourceType == DataSourceType.OPC)
            {
                SetDataSourceContainer(projectSettings);
            }
            else if (projectSettings.DataSourceType == DataSourceType.Modbus)
            {
                SetOPCUADataSourceContainer(projectSettings);
            }
        }

        /// <summary>
        /// Pairs container i with driver i, so it relies on the equal counts checked by
        /// ApplyTargetInfo. For example, two containers and two drivers each receive the matching
        /// driver's ProgId, initialization string and format. A null driver entry leaves its
        /// container unchanged.
        /// </summary>
        private void SetTargetDataSources(IProjectSettings projectSettings)
        {
            var dataSourceContainers = AllDataSourceContainers;
            // One TargetSystemInformation is created per call, and its string form is written to
            // every container that is updated.
            var targetInfo = new TargetSystemInformation();
            for (var i = 0; i < dataSourceContainers.Length; i++)
            {
                if (projectSettings.Drivers[i] != null)
                {
                    dataSourceContainers[i].DataSourceType = projectSettings.DataSourceType;
                    dataSourceContainers[i].Driver = projectSettings.Drivers[i].ProgId;
                    dataSourceContainers[i].DriverInitializationString = projectSettings.Drivers[i].DriverInitializationString;
                    dataSourceContainers[i].TargetInfoString = targetInfo.ToString();
                    dataSourceContainers[i].DriverFormat = projectSettings.Drivers[i].DriverFormat;
                }
            }
        }

        #endregion
    }
}
