namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Component.Api.ComponentModel;
    using Microsoft.Win32;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
    using Peldevio.ApplicationFramework.Tools.FtpServer;

    #endregion

    public partial class Project : ProjectItem, IProject, IDynamicPropertyPageSource<IProject>, IProjectTreeItem,
        IAdditionalStorage
    {
        #region Properties

        public virtual string MainScreenTitle
        {
            get { return this.captionBarText; }
            set
            {
                if (this.captionBarText == value)
                {
                    return;
                }

                this.captionBarText = value;
                this.FireItemChanged();
            }
        }

        public virtual bool Topmost
        {
            get { return false; }
            set
            {
                // The getter always returns false, so this value is never read back from the
                // terminal. The setter writes through only when the editor is loaded and the value
                // differs.
                if (!this.IsEditorLoaded() || this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>()
                        .Topmost == value)
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().Topmost = value;

                this.FireItemChanged();
            }
        }

        public virtual Point StartupLocation
        {
            get { return this.windowPosition; }
            set
            {
                if (this.windowPosition == value)
                {
                    return;
                }

                this.windowPosition = value;
                this.FireItemChanged();
            }
        }

        public string Version
        {
            get { return this.compilerVersion.ToString(); }

            // The text must be a version string that System.Version accepts. A null, empty or
            // malformed value throws before any state changes.
            set
            {
                var version = new Version(value);

                if (this.compilerVersion == version)
                {
                    return;
                }

                this.compilerVersion = version;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// Reads the version of the assembly this code runs in, not the project's own Version.
        /// </summary>
        private static Version Build
        {
            get { return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version; }
        }

        private static List<IDynamicPropertyPageInfoSource<IProject>> ProjectInfoSources
        {
            get { return projectComponentsPropertyPageInfoSources; }
        }

        protected bool IsLoaded { get; private set; }

        public bool UseWideScrollbars
        {
            get { return this.rdc; }
            set
            {
                if (this.rdc.Equals(value))
                {
                    return;
                }

                this.rdc = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// The terminal is read from the current target once and cached. After that the cached
        /// instance is returned even if the target's terminal description is replaced elsewhere.
        /// While the editor is not loaded the getter returns null and nothing is cached.
        /// </summary>
        protected virtual ITerminal Terminal
        {
            get
            {
                if (this.terminal != null)
                {
                    return this.terminal;
                }

                if (this.IsEditorLoaded())
                {
                    this.terminal = this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();
                }

                return this.terminal;
            }

            // The setter does nothing while the editor is not loaded. The value must implement
            // ITerminalDescription, or the cast throws. This setter raises no item-changed
            // notification.
            set
            {
                if (ReferenceEquals(this.terminal, value))
                {
                    return;
                }

                if (!this.IsEditorLoaded())
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription = (ITerminalDescription)value;

                this.terminal = value;
            }
        }

        /// <summary>
        /// The getters fall back to fixed defaults when the editor is not loaded: no border,
        /// 800x600, the Silver group, and not maximized. The setters have no such guard and read
        /// the current target directly.
        /// </summary>
        protected virtual ScreenBorderStyle BorderStyle
        {
            get
            {
                return this.IsEditorLoaded() ? this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().BorderStyle : ScreenBorderStyle.None;
            }

            set
            {
                if (this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().BorderStyle == value)
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().BorderStyle = value;

                this.FireItemChanged();
            }
        }

        protected virtual System.Windows.Size ScreenSize
        {
            get
            {
                return this.IsEditorLoaded() ? this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenSize : new System.Windows.Size(800, 600);
            }

            set
            {
                if (this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenSize == value)
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenSize = value;

                this.FireItemChanged();
            }
        }

        protected virtual IScreenRotation ScreenRotation
        {
            get
            {
                return this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenRotation;
            }

            set
            {
                // Rotations are compared by reference, so an equal but distinct rotation object is
                // still assigned and still raises a change.
                if (ReferenceEquals(this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenRotation, value))
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().ScreenRotation = value;

                this.FireItemChanged();
            }
        }

        protected virtual TerminalGroup TerminalGroup
        {
            get { return this.IsEditorLoaded() ? this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().TerminalGroup : TerminalGroup.Silver; }
        }

        protected virtual bool MaximizeScreenOnStartup
        {
            get
            {
                return this.IsEditorLoaded() ? this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().MaximizeOnStartup : false;
            }

            set
            {
                if (this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().MaximizeOnStartup == value)
                {
                    return;
                }

                this.TargetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().MaximizeOnStartup = value;

                this.FireItemChanged();
            }
        }

        protected virtual IKeyboardLayoutInfo KeyboardLayout
        {
            // The default layout is taken from the factory on first read and kept afterwards. The
            // setter raises a change even when the value is unchanged.
            get { return this.onScreenKeyboardLayout ?? (this.onScreenKeyboardLayout = KeyboardHelperFactory.DefaultLayout); }
            set
            {
                this.onScreenKeyboardLayout = value;
                this.FireItemChanged();
            }
        }

        public virtual bool AutomaticallyTurnOfBacklight
        {
            get { return this.rei; }
            set { this.rei = value; }
        }

        public virtual double BacklightTimeout
        {
            get { return this.rej; }
            set { this.rej = value; }
        }

        public virtual IDictionary<ComPort, PortMode> ComPortModes
        {
            get { return this.portModes; }
            set { this.portModes = value; }
        }

        /// <summary>
        /// Backlight, beep, time zone and region properties assign their values without raising
        /// item-changed notifications.
        /// </summary>
        public virtual bool KeyBeep
        {
            get { return this.rel; }
            set
            {
                this.rel = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual bool TouchBeep
        {
            get { return this.rem; }
            set
            {
                this.rem = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string TimeZoneDisplayName
        {
            get { return this.projectTimeZone; }
            set
            {
                this.projectTimeZone = value;
            }
        }

        public virtual int TimeZoneId
        {
            get { return this.reo; }
            set
            {
                this.reo = value;
            }
        }

        public virtual int RegionLCID
        {
            get { return this.rep; }
            set
            {
                this.rep = value;
            }
        }

        public virtual bool AdjustForDaylightSaving
        {
            get { return this.req; }
            set
            {
                this.req = value;
            }
        }

        /// <summary>
        /// Gets or sets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public virtual Guid Guid
        {
            // Reading the Guid assigns a fresh one on first read when it is still empty. Setting
            // Guid.Empty therefore leads to a new Guid at the next read.
            get
            {
                if (this.id == Guid.Empty)
                {
                    this.id = Guid.NewGuid();
                }

                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int ProjectRevision { get; set; }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual Guid TemplateProjectGuid
        {
            get { return this.rci; }
            set
            {
                if (this.rci == value)
                {
                    return;
                }

                this.rci = value;
                this.FireItemChanged();
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual long TemplateProjectFileTicks { get; set; }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual ITemplateScreen TemplateProjectForcedParentScreen
        {
            get
            {
                return this.templateScreen;
            }

            set
            {
                if (ReferenceEquals(this.templateScreen, value))
                {
                    return;
                }

                this.templateScreen = value;
                this.FireItemChanged();
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual ITemplateProjectSettings TemplateProjectSettings
        {
            get
            {
                return this.templateProjectSettings;
            }

            set
            {
                if (ReferenceEquals(this.templateProjectSettings, value))
                {
                    return;
                }

                this.templateProjectSettings = value;
                this.FireItemChanged();
            }
        }

        public string AlarmButtonShowScreenTarget
        {
            get { return this.rcj; }
            set
            {
                if (this.rcj == value)
                {
                    return;
                }

                this.rcj = value;
                this.FireItemChanged();
            }
        }

        [DefaultValue("")]
        public string BeShellMenuPassword
        {
            get { return this.rck; }
            set
            {
                if (this.rck == value)
                {
                    return;
                }

                this.rck = value;
                this.FireItemChanged();
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual IFtpServerSettings FtpServerSettings
        {
            get
            {
                return this.ftpServerSettings ?? (this.ftpServerSettings = new FtpServerSettings());
            }
            // The old settings object is unsubscribed before it is replaced, so only the current
            // object notifies this project. Reads within the setter go through the getter, so a
            // null value is replaced by a new default instance. That instance then receives the
            // subscription.
            set
            {
                if (this.ftpServerSettings != null)
                {
                    this.FtpServerSettings.PropertyChanged -= this.HandleFtpChange;
                }

                this.ftpServerSettings = value;
                this.FtpServerSettings.PropertyChanged += this.HandleFtpChange;
            }
        }

        /// <summary>
        /// The FTP friendly-name flag and the watchdog settings notify on every assignment, with no
        /// equality check.
        /// </summary>
        public virtual bool FtpServerFriendlyNamesEnabled
        {
            get { return this.rde; }
            set
            {
                this.rde = value;
                this.FireItemChanged();
            }
        }

        public virtual bool EnableWatchDogSettings
        {
            get { return this.rdf; }
            set
            {
                this.rdf = value;
                this.FireItemChanged();
            }
        }

        public virtual int WatchDogTimeOut
        {
            get { return this.rdg; }
            set
            {
                this.rdg = value;
                this.FireItemChanged();
            }
        }

        public virtual bool StructuredTagsEnabled
        {
            get
            {
                return this.rdh;
            }
            set
            {
                // The item-changed notification is raised only when SetAndFirePropertyChanged
                // reports that the value actually changed.
                if (this.SetAndFirePropertyChanged(() => this.StructuredTagsEnabled, ref this.rdh, value))
                {
                    this.FireItemChanged();
                }
            }
        }

        public virtual bool StructuredTagsVisualizationEnabled
        {
            get
            {
                return this.rdi;
            }
            set
            {
                if (this.SetAndFirePropertyChanged(() => this.StructuredTagsVisualizationEnabled, ref this.rdi, value))
                {
                    this.FireItemChanged();
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public WarningsBehavior ScriptWarningsBehavior
        {
            get { return this.warningsBehavior; }
            set
            {
                if (value == this.warningsBehavior)
                {
                    return;
                }

                this.warningsBehavior = value;
                this.FireItemChanged();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public NuGetPackageSources NuGetPackageSources
        {
            get { return this.packageSources; }
            set
            {
                if (value == this.packageSources)
                {
                    return;
                }

                this.packageSources = value;
                this.FireItemChanged();
            }
        }

        /// <summary>
        /// The collection is created lazily and hooked to the change handler once. Replacing it is
        /// not possible, so the handler always stays attached.
        /// </summary>
        public ObservableCollection<IPackageReference> InstalledPackages
        {
            get
            {
                if (this.packageReferences == null)
                {
                    this.packageReferences = new ObservableCollection<IPackageReference>();
                    this.packageReferences.CollectionChanged += this.OnPropertyChanged;
                }

                return this.packageReferences;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public virtual IVncServerSettings VncServerSettings
        {
            get
            {
                return this.vncServerSettings ?? (this.vncServerSettings = new Tools.VncServer.VncServerSettings());
            }
            // Follows the same subscription pattern as FtpServerSettings. A null assignment ends
            // up as a fresh VncServerSettings that is subscribed.
            set
            {
                if (this.vncServerSettings != null)
                {
                    this.VncServerSettings.PropertyChanged -= this.HandleFtpChange;
                }

                this.vncServerSettings = value;
                this.VncServerSettings.PropertyChanged += this.HandleFtpChange;
            }
        }

        public virtual bool KeepBacklightOnIfNotifierWindowIsVisible
        {
            get { return this.ret; }
            set { this.ret = value; }
        }

        public virtual string StartupObject
        {
            // A name set explicitly always wins. Otherwise the first child of the first project
            // item that has children is used, so the choice follows the order GetAllProjectItems
            // returns. With no such item the result is the null backing field.
            get
            {
                if (this.rbp != null)
                {
                    return this.rbp;
                }

                foreach (var item in this.GetAllProjectItems())
                {
                    if (!(item.ProjectItems != null && item.ProjectItems.Length > 0))
                    {
                        continue;
                    }

                    return item.ProjectItems[0].Name;
                }

                return this.rbp;
            }

            // The old value is captured before assignment so the startup-object event carries both
            // names. The screen lookup runs after assignment because StartupObjectScreen resolves
            // through the StartupObject getter.
            set
            {
                var oldValue = this.rbp;

                this.rbp = value;

                var screen = this.StartupObjectScreen;
                // Whichever screen becomes the startup screen is forced to be a non-popup,
                // cacheable screen with no security groups. Switching back to another screen does
                // not restore these values.
                if (screen != null)
                {
                    screen.PopupScreen = false;
                    screen.SecurityGroups = SecurityGroups.None;
                    screen.IsCacheable = true;
                }

                this.FireItemChanged();
                this.OnProjectPropertyChanging(oldValue, this.rbp);
            }
        }

        private IScreen StartupObjectScreen
        {
            // Goes from the StartupObject name through the item finder to the designer host's root
            // designer. It yields null when no item has that name, the item has no designer, or
            // the root designer is not an IScreenRootDesigner.
            get { return (ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(this.StartupObject) as IDesignerProjectItem)?.DesignerHost.RootDesigner as IScreenRootDesigner is { } screenRootDesigner ? screenRootDesigner.ScreenWindow : null; }
        }

        private string FontHeightsCacheLocation
        {
            // Every '.' in the full file path becomes '_'. For example "C:\p\a.proj" becomes
            // "C:\p\a_proj", and a dot in a folder name is replaced too.
            get { return this.FilePath.Replace('.', '_'); }
        }

        /// <summary>
        /// Reports true when the vendor key under HKLM opens with write access and false when
        /// opening it throws, such as when the process lacks rights to write there. Only the
        /// absence of an exception is tested; a missing key leaves the key null and still yields
        /// true.
        /// </summary>
        private bool IsUpdateAvailable
        {
            get
            {
                try
                {
                    using (var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Peldevio\", true))
                    {
                    }
                }
                catch (Exception)
                {
                    return false;
                }

                return true;
            }
        }

        private IDateTimeEditService DateTimeEditService
        {
            get { return this.dateTimeEditService ?? (this.dateTimeEditService = ServiceContainerCF.GetServiceSafe<IDateTimeEditService>()); }
        }

        private string ProjectFolderFilePath
        {
            get { return Path.Combine(this.ProjectManager.Project.FolderPath, ""); }
        }

        private string ProjectFolderSecondFilePath
        {
            get { return Path.Combine(this.ProjectManager.Project.FolderPath, ""); }
        }

        protected override string FolderPath { get; set; }

        /// <summary>
        /// Renaming a loaded project that already had a name saves it at once. The first naming,
        /// while the name is still empty, and any naming before load only assign the name.
        /// </summary>
        public override string Name
        {
            set
            {
                var hadName = true;

                if (this.IsLoaded)
                {
                    // The emptiness check has to run before base.Name is assigned, because
                    // afterwards this.Name already holds the new value.
                    if (string.IsNullOrEmpty(this.Name))
                    {
                        hadName = false;
                    }

                    this.ReplaceAliasIfRenamed();
                }

                base.Name = value;

                // The main screen title follows the project name only while the title is empty.
                // Once a title is set, later renames leave it alone.
                if (string.IsNullOrEmpty(this.MainScreenTitle))
                {
                    this.MainScreenTitle = value;
                }

                if (hadName)
                {
                    if (this.IsLoaded)
                    {
                        CommandFacade.Instance.SaveProject();
                    }
                }
            }
        }

        public override string FileExtension
        {
            get { return ((IBrandService)this.BrandService).ProjectFileExtension; }
        }

        /// <summary>
        /// Setting the file name also renames the project to the file name without its extension.
        /// That rename goes through the Name setter above, so it can trigger a save. For example
        /// "Line1.proj" gives the name "Line1".
        /// </summary>
        public override string Filename
        {
            set
            {
                base.Filename = value;

                this.Name = Path.GetFileNameWithoutExtension(value);
            }
        }

        private IKeyboardHelper KeyboardHelper
        {
            get { return KeyboardHelperFactory.KeyboardHelper; }
        }

        /// <summary>
        /// Evaluates the lazily created build helper on first access.
        /// </summary>
        protected virtual bool RequiresBuild
        {
            get { return this.buildService.Value.RequiresBuild(); }
        }

        /// <summary>
        /// This check uses the service lookup that is allowed to fail. It returns false when there
        /// is no target service, no current target, or no terminal description.
        /// </summary>
        private bool IsKeyPanel
        {
            get
            {
                var targetService = ServiceContainerCF.GetServiceSafe<ITargetService>();
                if (targetService?.CurrentTargetInfo?.TerminalDescription != null)
                {
                    return targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsKeyPanel;
                }

                return false;
            }
        }

        private bool IsEditorLoaded()
        {
            return this.TargetService?.CurrentTargetInfo?.TerminalDescription != null;
        }

        #endregion Properties

        #region Events

        protected virtual event EventHandler<Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs> StartupObjectChanged
        {
            [DebuggerStepThrough]
            add { this.PropertyChanging += value; }
            [DebuggerStepThrough]
            remove { this.PropertyChanging -= value; }
        }

        protected virtual event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyAdded
        {
            [DebuggerStepThrough]
            add { this.ReferenceAdded += value; }
            [DebuggerStepThrough]
            remove { this.ReferenceAdded -= value; }
        }

        protected virtual event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyRemoved
        {
            [DebuggerStepThrough]
            add { this.ReferenceRemoved += value; }
            [DebuggerStepThrough]
            remove { this.ReferenceRemoved -= value; }
        }

        protected virtual event EventHandler MultiLanguageTextIDsEnabledChanged
        {
            [DebuggerStepThrough]
            add { this.multiLanguageTextIDsEnabledChanged += value; }
            [DebuggerStepThrough]
            remove { this.multiLanguageTextIDsEnabledChanged -= value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each add or remove of a visible language column raises a change. Whether duplicates are
        /// kept depends on the type of the collection.
        /// </summary>
        public void AddVisibleLanguageColumn(string name)
        {
            this.visibleLanguageColumns.Add(name);
            this.FireItemChanged();
        }

        public void RemoveVisibleLanguageColumn(string name)
        {
            this.visibleLanguageColumns.Remove(name);
            this.FireItemChanged();
        }

        #endregion
    }
}
