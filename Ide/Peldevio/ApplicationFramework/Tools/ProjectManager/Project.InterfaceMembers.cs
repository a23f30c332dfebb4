/*
 * Exposes the project's own state and operations through the interfaces it implements. Most
 * IProject members are explicit implementations that forward straight to same-named class members,
 * so callers holding the interface read and write the same fields as callers holding the class. A
 * few map to differently named members: the overwrite-files option, the target password flag, the
 * dirty-marking call and the target platform setter. The public setters for overwrite mode,
 * production mode and source inclusion call FireItemChanged to announce edits. The file also keeps
 * the registry of dynamic property page sources, which is filtered by each source's activity test
 * when pages are requested, and the rule that decides whether a designer item may be added again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Peldevio.ApplicationFramework.Storage.Settings;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Core.Api.Extensions;
using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;
using VNextOverwriteFiles = Peldevio.ApplicationFramework.Interfaces.OverwriteFilesEnum;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project object.
    /// </summary>
    public partial class Project : ProjectItem, IProject, IProjectItem, INotifyPropertyChanged, IDynamicPropertyPageSource<IProject>, IDynamicPropertyPageSource, IProjectTreeItem, IAdditionalStorage
    {
        #region IProject

        BindingList<IReferencedAssemblyInfo> IProject.ReferencedAssemblies => ReferencedAssemblies;

        Guid IProject.Guid
        {
            get => this.Guid;
            set => this.Guid = value;
        }

        Guid IProject.TemplateProjectGuid
        {
            get => this.TemplateProjectGuid;
            set => this.TemplateProjectGuid = value;
        }

        long IProject.TemplateProjectFileTicks
        {
            get => this.TemplateProjectFileTicks;
            set => this.TemplateProjectFileTicks = value;
        }

        ITemplateScreen IProject.TemplateProjectForcedParentScreen
        {
            get => this.TemplateProjectForcedParentScreen;
            set => this.TemplateProjectForcedParentScreen = value;
        }

        ITemplateProjectSettings IProject.TemplateProjectSettings
        {
            get => this.TemplateProjectSettings;
            set => this.TemplateProjectSettings = value;
        }

        int IProject.GenerationNumber
        {
            get => this.GenerationNumber;
            set => this.GenerationNumber = value;
        }

        string IProject.AlarmButtonShowScreenTarget
        {
            get => this.AlarmButtonShowScreenTarget;
            set => this.AlarmButtonShowScreenTarget = value;
        }

        string IProject.BeShellMenuPassword
        {
            get => this.BeShellMenuPassword;
            set => this.BeShellMenuPassword = value;
        }

        BindingList<IPriorityRow> IProject.PreTransferCommands
        {
            get => this.PreTransferCommands;
            set => this.PreTransferCommands = value;
        }

        BindingList<IPriorityRow> IProject.PostTransferCommands
        {
            get => this.PostTransferCommands;
            set => this.PostTransferCommands = value;
        }

        /// <summary>
        /// Backed by VNextOverwriteFilesOnTarget, whose type is the OverwriteFilesEnum aliased at
        /// the top of the file, so both names refer to one stored value.
        /// </summary>
        VNextOverwriteFiles IProject.OverwriteFilesOnTarget
        {
            get => this.VNextOverwriteFilesOnTarget;
            set => this.VNextOverwriteFilesOnTarget = value;
        }

        bool IProject.IsProductionMode
        {
            get => this.IsProductionMode;
            set => this.IsProductionMode = value;
        }

        bool IProject.IncludeSourceCode
        {
            get => this.IncludeSourceCode;
            set => this.IncludeSourceCode = value;
        }

        IEnumerable<IFeatureDependency> IProject.FeatureDependencies => FeatureDependencies;

        /// <summary>
        /// Provides access to the storage provider settings.
        /// </summary>
        IStorageProviderSettings IProject.StorageProviderSettings
        {
            get => this.StorageProviderSettings;
            set => this.StorageProviderSettings = value;
        }
        
        bool IProject.ScreenCacheDefault
        {
            get => this.ScreenCacheDefault;
            set => ScreenCacheDefault = value;
        }

        int IProject.ProjectRevision
        {
            get => ProjectRevision;
            set => ProjectRevision = value;
        }

        bool IProject.IsGcServerMode
        {
            get => IsGcServerMode;
            set => IsGcServerMode = value;
        }

        /// <summary>
        /// The interface name reads IsPasswordEnable while the class property is
        /// IsPasswordEnabledOnTarget; both refer to the same value.
        /// </summary>
        bool IProject.IsPasswordEnableOnTarget
        {
            get => IsPasswordEnabledOnTarget;
            set => IsPasswordEnabledOnTarget = value;
        }

        string IProject.TargetPasswordForTransfer
        {
            get => TargetPasswordForTransfer;
            set => TargetPasswordForTransfer = value;
        }

        bool IProject.IsRememberZipPasswordEnable
        {
            get => IsRememberZipPasswordEnable;
            set => IsRememberZipPasswordEnable = value;
        }

        string IProject.PasswordForZip
        {
            get => PasswordForZip;
            set => PasswordForZip = value;
        }

        event EventHandler<PropertyChangingEventArgs> IProject.StartupObjectChanged
        {
            add => StartupObjectChanged += value;
            remove => StartupObjectChanged -= value;
        }

        event EventHandler<ReferencedAssemblyEventArg> IProject.ReferencedAssemblyAdded
        {
            add => ReferencedAssemblyAdded += value;
            remove => ReferencedAssemblyAdded -= value;
        }

        event EventHandler<ReferencedAssemblyEventArg> IProject.ReferencedAssemblyRemoved
        {
            add => ReferencedAssemblyRemoved += value;
            remove => ReferencedAssemblyRemoved -= value;
        }

        event EventHandler IProject.MultiLanguageTextIDsEnabledChanged
        {
            add => MultiLanguageTextIDsEnabledChanged += value;
            remove => MultiLanguageTextIDsEnabledChanged -= value;
        }

        IList<IDesignerInfo> IProject.GetDesignerTypeInfoList()
        {
            return this.GetDesignerTypeInfoList();
        }

        bool IProject.CleanBuildFiles()
        {
            return CleanBuildFiles();
        }

        void IProject.SetBuildError(bool error)
        {
            SetBuildError(error);
        }

        void IProject.SetCurrentTargetPlatform(TargetPlatform targetPlatform, TargetPlatformVersion targetPlatformVersion)
        {
            this.SetTarget(targetPlatform, targetPlatformVersion);
        }

        void IProject.AddVisibleLanguageColumn(string column)
        {
            AddVisibleLanguageColumn(column);
        }

        void IProject.RemoveVisibleLanguageColumn(string column)
        {
            RemoveVisibleLanguageColumn(column);
        }

        void IProject.InitNewProject()
        {
            InitNewProject();
        }

        void IProject.AddReferencedAssembly(string filePath)
        {
            AddReferencedAssembly(filePath);
        }

        void IProject.RemoveReferencedAssembly(IReferencedAssemblyInfo referencedAssemblyInfo)
        {
            RemoveReferencedAssembly(referencedAssemblyInfo);
        }

        /// <summary>
        /// Forwards to SetAndFireDirtyIfNotAlready, so repeated calls on a project that is already
        /// dirty go through that method's own guard.
        /// </summary>
        void IProject.SetProjectRootDirty()
        {
            SetAndFireDirtyIfNotAlready();
        }

        void IProject.SetComPortMode(ComPort comPort, PortMode mode)
        {
            SetComPortMode(comPort, mode);
        }

        void IProject.CleanOldProjectFiles(string projectDirectory)
        {
            CleanOldProjectFiles(projectDirectory);
        }

        WarningsBehavior IProject.ScriptWarningsBehavior
        {
            get => ScriptWarningsBehavior;
            set => ScriptWarningsBehavior = value;
        }

        NuGetPackageSources IProject.NuGetPackageSources
        {
            get => NuGetPackageSources;
            set => NuGetPackageSources = value;
        }

        ObservableCollection<IPackageReference> IProject.InstalledPackages => InstalledPackages;
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        bool IProject.SuppressUnsupportedFeatures
        {
            get => SuppressUnsupportedFeatures;
            set => SuppressUnsupportedFeatures = value;
        }

        bool IProject.IsConvertedFrom2x
        {
            get => IsConvertedFrom2x;
            set => IsConvertedFrom2x = value;
        }

        bool IProject.ShowErrorUnsupportedAlarmDistributionSettings
        {
            get => ShowErrorUnsupportedAlarmDistributionSettings;
            set => ShowErrorUnsupportedAlarmDistributionSettings = value;
        }

        ISystemRequirements IProject.SystemRequirements
        {
            get => this.SystemRequirements;
            set => this.SystemRequirements = value;
        }

        GraphicsQualityMode IProject.GraphicsQualityMode
        {
            get => GraphicsQualityMode;
            set => GraphicsQualityMode = value;
        }

        /// <summary>
        /// The getter always returns false and the setter discards its value, so interface callers
        /// can never hide the project through this property.
        /// </summary>
        bool IProjectTreeItem.IsAlwaysHidden
        {
            get => false;
            set { }
        }

        /// <summary>
        /// The unqualified IsAlwaysHidden here resolves to a class member, not to the explicit
        /// interface property above, so the result follows that member's value rather than the
        /// constant false.
        /// </summary>
        bool IProjectTreeItem.IsVisible()
        {
            return !IsAlwaysHidden;
        }
        
        #endregion

        #region IAdditionalStorage

        /// <summary>
        /// Load, Save and Delete have empty bodies, so calling them through IAdditionalStorage
        /// reads, writes or removes nothing for the project.
        /// </summary>
        void IAdditionalStorage.Load(string assetName, string pathForSave)
        {
        }

        void IAdditionalStorage.Save(string assetName, string pathForSave)
        {
        }

        void IAdditionalStorage.Delete(string assetName, string pathForSave)
        {
        }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform targetPlatform)
        {
            return GetReferencedAssemblies(targetPlatform);
        }

        /// <summary>
        /// The targetPlatform argument is not passed on; the project's GetBuildFiles receives only
        /// the two folders. GetBuildDirectories below drops it in the same way.
        /// </summary>
        string[] IAdditionalStorage.GetBuildFiles(string projectFolder, string buildFolder, TargetPlatform targetPlatform)
        {
            return GetBuildFiles(projectFolder, buildFolder);
        }

        string[] IAdditionalStorage.GetBuildDirectories(string projectFolder, string buildFolder, TargetPlatform targetPlatform)
        {
            return GetBuildDirectories(projectFolder, buildFolder);
        }

        /// <summary>
        /// Returns a new empty array rather than null, so callers can enumerate the result without
        /// a null check. GetSimulationFiles below does the same.
        /// </summary>
        string[] IAdditionalStorage.GetFilesToIgnore(string projectFolder, TargetPlatform targetPlatform)
        {
            return new string[0];
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform targetPlatform)
        {
            return new string[0];
        }

        #endregion IAdditionalStorage

        /// <summary>
        /// Holds extension settings as plain values: the raw setting text, plus the namespace and
        /// assembly file name of the settings type. ResetDirty only clears IsDirty and leaves the
        /// other values as they are.
        /// </summary>
        private class UnsupportedExtensionSettings : IExtensionSettings
        {
            public string Value { get; set; }

            public string UnsupportedExtensionSettingsTypeNamespace { get; set; }

            public string UnsupportedExtensionSettingsAssemblyFilename { get; set; }

            public bool IsDirty { get; set; }

            public void ResetDirty()
            {
                IsDirty = false;
            }
        }

        /// <summary>
        /// The signature matches NotifyCollectionChangedEventHandler. Any change to a collection
        /// wired to this handler is reported as a change of the whole project item through
        /// FireItemChanged.
        /// </summary>
        private void OnPropertyChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.FireItemChanged();
        }

        #region SuppressUnsupportedFeatures Member

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual VNextOverwriteFiles VNextOverwriteFilesOnTarget
        {
            get => this.overwriteFiles;

            // The equality check returns early, so assigning the current value raises no
            // item-changed notification.
            set
            {
                if (overwriteFiles == value)
                {
                    return;
                }

                overwriteFiles = value;
                FireItemChanged();
            }
        }
        
        /// <summary>
        /// Provides The IsProductionMode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IsProductionMode
        {
            get => this.rdy;

            // Same guard as the overwrite setting: FireItemChanged runs only when the stored value
            // actually differs.
            set
            {
                if (rdy == value)
                {
                    return;
                }

                rdy = value;
                FireItemChanged();
            }
        }

        
        /// <summary>
        /// Provides The IncludeSourceCode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool IncludeSourceCode
        {
            get => this.rdz;
            // Unlike the two setters above, this one has no equality check, so FireItemChanged
            // runs on every assignment, including one that repeats the current value.
            set
            {
                this.rdz = value;
                FireItemChanged();
            }
        }

        bool IProject.TouchBeep
        {
            get => TouchBeep;
            set => TouchBeep = value;
        }
        
        /// <summary>
        /// Reads and writes the field directly with no notification, so a change here does not go
        /// through FireItemChanged.
        /// </summary>
        bool IProject.ShowUpgradeAssistantButton
        {
            get => rea;
            set => rea = value;
        }
        
        /// <summary>
        /// CoreApiVersion, the two upgrade assistant version numbers and
        /// SuppressUnsupportedFeatures are plain field wrappers. Setting them raises no change
        /// event and performs no range or null check.
        /// </summary>
        public string CoreApiVersion
        {
            get => ree;
            set => ree = value;
        }

        public int PreviousUpgradeAssistantVersion
        {
            get => reb;
            set => reb = value;
        }
        
        public int UpgradeAssistantVersion
        {
            get => rec;
            set => rec = value;
        }
        
        public bool SuppressUnsupportedFeatures
        {
            get => red;
            set => red = value;
        }

        #endregion SuppressUnsupportedFeatures Member
        #region Validate Project
        /// <summary>
        /// Decides whether a designer item may be added, and the order of the checks decides the
        /// outcome. Deletable metadata wins first and allows it. A non-deletable item that loads on
        /// startup is refused. AllowMultiple allows it. Otherwise the item is allowed only when
        /// FindItemTypeAndOutputFilePath finds no matching item in this project. Example: with
        /// Deletable, LoadOnStartup and AllowMultiple all false and an item of that type already
        /// present, the search returns true and the method returns false.
        /// </summary>
        private bool IsUniqueOfType(IDesignerInfo designerInfo)
        {
            if (designerInfo.Metadata.Deletable)
            {
                return true;
            }

            if (designerInfo.Metadata.LoadOnStartup)
            {
                return false;
            }

            if (designerInfo.Metadata.AllowMultiple)
            {
                return true;
            }

            return !FindItemTypeAndOutputFilePath(designerInfo, this);
        }
        #endregion
        #region IDynamicPropertyPageSource Members

        /// <summary>
        /// Gets the list of active property pages from all the dynamic page sources.
        /// </summary>
        /// <returns>The list of active proeprty pages.</returns>
        public IList<IPropertyPageInfoSource> GetActivePropertyPages()
        {
            // Each source's IsActiveTest runs against this project, and OfType then keeps only the
            // sources that also implement IPropertyPageInfoSource. Active sources of other kinds
            // are dropped without any error.
            var pages = ProjectInfoSources.Where(IsDynamicPageActive).OfType<IPropertyPageInfoSource>();
            // ToList returns a snapshot, so later registrations do not change a list the caller
            // already holds.
            return pages.ToList();
        }

        private bool IsDynamicPageActive(IDynamicPropertyPageInfoSource<IProject> page)
        {
            return page.IsActiveTest(this);
        }

        /// <summary>
        /// Registers a dynamic property page source for this document.
        /// A page source will show up in the property sheet.
        /// </summary>
        /// <param name="page">Dynamic page source to add.</param>
        public void RegisterDynamicPropertyPage(IDynamicPropertyPageInfoSource<IProject> page)
        {
            // Removes the first existing entry equal to page before adding it again. Registering
            // the same source twice therefore leaves one entry for it, now at the end. When no
            // entry matches, FirstOrDefault yields the default value and that is what gets passed
            // to Remove.
            ProjectInfoSources.Remove(ProjectInfoSources.FirstOrDefault(source => source.Equals(page)));
            ProjectInfoSources.Add(page);
        }
        #endregion IDynamicPropertyPageSource Members

        /// <summary>
        /// Reports the project's kind to the base ProjectItem as the Project member of the Transfer
        /// project item type enumeration.
        /// </summary>
        protected override global::Transfer.Project.ProjectItemType ItemType => global::Transfer.Project.ProjectItemType.Project;
    }
}
