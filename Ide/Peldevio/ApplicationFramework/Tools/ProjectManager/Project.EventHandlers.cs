/*
 * Wires the project into the IDE's event flow. Object changes mark the active screen designer
 * dirty and clear the build error flag, and a finished build sets that flag from the compiler
 * errors. Renames delete stale build and generated files and keep the alarm button's screen target
 * name in step, and removing that screen clears the target. OnClose deletes unencrypted build
 * files, runs CleanUp, detaches the handlers and then calls the base close. The rest is mostly
 * explicit IProject members, each passing straight through to a class property of matching or
 * near-matching name.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Collections.Generic;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;

    using Core.Api.Platform;
    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Utilities;

    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Controls.Commands;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using Peldevio.ApplicationFramework.Interfaces.Events;

    using Core.Component.Api.Design;


    public partial class Project : ProjectItem, IProject, IAdditionalStorage
    {
        #region Methods

        /// <summary>
        /// Detaches the handlers this class attaches to services, settings objects and command
        /// lists. Services from GetServiceSafe and both priority lists are null-checked first, but
        /// buildService.Value is used directly. The FTP and VNC settings share the one
        /// HandleFtpChange handler.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            var objectNotificationService = GetServiceSafe<IObjectNotificationService>();
            if (objectNotificationService != null)
            {
                objectNotificationService.ObjectChanged -= OnProjectChanged;
            }

            buildService.Value.BuildCompleted -= this.OnBuildCompleted;

            var targetService = GetServiceSafe<ITargetService>();
            if (targetService != null)
            {
                targetService.PropertyChanged -= HandleProjectChange;
            }

            FtpServerSettings.PropertyChanged -= this.HandleFtpChange;
            VncServerSettings.PropertyChanged -= this.HandleFtpChange;

            var nameService = GetServiceSafe<INameService>();
            if (nameService != null)
            {
                nameService.AfterRename -= this.OnAfterProjectItemRename;
            }
            IProjectManager projectManager = GetServiceSafe<IProjectManager>();
            if (projectManager != null)
            {
                projectManager.ProjectItemRemoved -= OnProjectItemRemoved;
            }

            if (systemPriorities != null)
            {
                this.systemPriorities.ListChanged -= this.OnCommandsListChanged;
            }
            if (productionPriorities != null)
            {
                this.productionPriorities.ListChanged -= this.OnCommandsListChanged;
            }
        }

        private void AddDirectoryFilesToList(IList<string> result)
        {
            // Only the "files" subfolder of the project folder is scanned; if it does not exist
            // the list is left unchanged.
            string directory = Path.Combine(FolderPath, "files");
            if (!DirectoryHelper.Exists(directory))
            {
                return;
            }

            var files = DirectoryHelper.GetFiles(directory);

            result.AddRange(files);
        }

        private void AddReferencedAssemblyFilesToList(IList<string> result)
        {
            // Adds one path per referenced assembly, in enumeration order, without filtering
            // duplicates already in the list.
            IEnumerable<string> assemblies =
                from assembly in ReferencedAssemblies select assembly.FilePath;
            result.AddRange(assemblies);
        }

        /// <summary>
        /// Records the mode for one COM port, creating the dictionary on first use. Setting the
        /// mode a port already has returns early with no notifications. Example: a port mapped to
        /// mode X set again to X stops at the early return, while setting it to Y removes the X
        /// entry, adds Y and raises both notifications.
        /// </summary>
        private void SetComPortMode(ComPort com, PortMode mode)
        {
            if (ComPortModes == null)
            {
                ComPortModes = new Dictionary<ComPort, PortMode>();
            }
            else if (ComPortModes.ContainsKey(com))
            {
                PortMode oldMode;
                // The key was just found by ContainsKey, so TryGetValue always fills oldMode here.
                ComPortModes.TryGetValue(com, out oldMode); ;

                if (oldMode == mode)
                {
                    return;
                }

                // Dictionary.Add throws on an existing key, so the old entry must be removed
                // before the new mode is added below.
                ComPortModes.Remove(com);
            }

            ComPortModes.Add(com, mode);

            // Raises the property change for ComPortModes, then tells the object notification
            // service that the project object changed.
            FirePropertyChanged(() => ComPortModes);
            
            GetServiceSafe<IObjectNotificationService>().NotifyObjectChanged(false);
        }

        #endregion

        /// <summary>
        /// Order matters: unencrypted build files are removed and CleanUp runs while the project is
        /// still subscribed, and the base close runs only after every handler has been detached.
        /// </summary>
        protected override void OnClose()
        {
            var encryptionStrategyFactory = this.encryptionStrategyFactory.Value;
            if (encryptionStrategyFactory != null)
            {
                encryptionStrategyFactory.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true).
                    DeleteUnencryptedBuildFiles();
            }

            CleanUp();
            UnsubscribeFromEvents();
            base.OnClose();
        }

        /// <summary>
        /// Only a change of IsConnectionPanelAttached on the target service marks the project
        /// changed; all other target properties are ignored.
        /// </summary>
        private void HandleProjectChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsConnectionPanelAttached")
            {
                FireItemChanged();
            }
        }

        /// <summary>
        /// Attached to both the FTP and the VNC server settings, so any property change on either
        /// marks the project changed.
        /// </summary>
        private void HandleFtpChange(object sender, PropertyChangedEventArgs e)
        {
            FireItemChanged();
        }

        private void OnProjectSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            FireItemChanged();
        }

        /// <summary>
        /// Clears AlarmButtonShowScreenTarget when the removed item is a screen whose name equals
        /// it. Non-screen items, other screens and an empty target leave it untouched.
        /// </summary>
        private void OnProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            if (String.IsNullOrEmpty(AlarmButtonShowScreenTarget))
            {
                return;
            }

            var screenProjectItem = e.ProjectItem as IScreenDesignerProjectItem;
            if (screenProjectItem == null)
            {
                return;
            }

            if (screenProjectItem.Name == AlarmButtonShowScreenTarget)
            {
                AlarmButtonShowScreenTarget = String.Empty;
            }
        }

        /// <summary>
        /// Handles a rename in two independent steps. The file cleanup for projects and designer
        /// items runs first, even when no alarm target is set, and the alarm target check comes
        /// after it.
        /// </summary>
        private void OnAfterProjectItemRename(object sender, RenameEventArgs e)
        {
            if (e.Sender is IProject)
            {
                CleanOldProjectFiles(e.OldName);
            }
            else if (e.Sender is IDesignerProjectItem)
            {
                // The .axml build file is tried first; the .axdl file with the same old name is
                // deleted only when no .axml file existed.
                if (!DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.BuildFilesPath, e.OldName + Constants.AxmlFileExtension)))
                {
                    DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.BuildFilesPath, e.OldName + Constants.AxdlFileExtension));
                }
            }

            if (String.IsNullOrEmpty(AlarmButtonShowScreenTarget))
            {
                return;
            }

            // Only screen designer items can be alarm targets, so other designer items stop here
            // after their build files are cleaned.
            if(!(e.Sender is IScreenDesignerProjectItem))
            {
                return;
            }

            // Example: with the target "Main", renaming screen "Main" to "Overview" sets the
            // target to "Overview"; renaming any other screen changes nothing.
            if (e.OldName == AlarmButtonShowScreenTarget)
            {
                AlarmButtonShowScreenTarget = e.NewName;
            }
        }

        /// <summary>
        /// Removes the old project name's database file from the build files path and its three
        /// generated project files from the generated path; files that do not exist are skipped by
        /// DeleteFile.
        /// </summary>
        private void CleanOldProjectFiles(String oldProjectName)
        {
            DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.BuildFilesPath, oldProjectName + Constants.ApdbFileExtension));
            DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.GeneratedPath, oldProjectName + Constants.XboProjectFileExtension));
            DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.GeneratedPath, oldProjectName + Constants.XbtProjectFileExtension));
            DeleteFile(Path.Combine(TargetService.CurrentTargetInfo.GeneratedPath, oldProjectName + Constants.XbdProjectFileExtension));
        }

        /// <summary>
        /// Every edit of the pre or post transfer command lists marks the project changed.
        /// </summary>
        private void OnCommandsListChanged(object sender, ListChangedEventArgs e)
        {
            FireItemChanged();
        }

        /// <summary>
        /// Any change to a notified object marks the active designer dirty and clears the build
        /// error flag; OnBuildCompleted sets that flag again.
        /// </summary>
        private void OnProjectChanged(object sender, EventArgs e)
        {
            FireScreenDesignerItemsDirtyState();
            SetBuildError(false);
        }

        /// <summary>
        /// Only the currently active designer host is marked; with no active host nothing happens.
        /// </summary>
        private void FireScreenDesignerItemsDirtyState()
        {
            IPeldevioDesignerHost host = CommandFacade.Instance.ActiveDesignerHost;
            if (host == null)
            {
                return;
            }

            host.SetDirty();
        }
        /// <summary>
        /// HasErrors counts only errors, not warnings, so a build with warnings alone leaves the
        /// error flag false.
        /// </summary>
        private void OnBuildCompleted(object sender, EventArgs e)
        {
            CompilerResults result = buildService.Value.BuildResult;
            SetBuildError(result.Errors.HasErrors);
        }

        /// <summary>
        /// Returns true only when the file existed and was deleted. Exceptions from File.Delete,
        /// such as a locked file, propagate to the caller.
        /// </summary>
        private bool DeleteFile(String path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes Target.txt beside the project file, holding the MD5 hash of the transfer password
        /// rather than the password itself. Any existing file is deleted first, so a disabled or
        /// empty password leaves no stale file behind. Returns the file's path, or an empty string
        /// when no file was written, which callers must treat as "no password file".
        /// </summary>
        private String GeneratePasswordFile()
        {
            string targetDestinationPasswordFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(FilePath), "Target.txt");
            DeleteFile(targetDestinationPasswordFile);

            if (IsPasswordEnabledOnTarget && !String.IsNullOrEmpty(TargetPasswordForTransfer))
            {
                FileHelper.WriteAllText(targetDestinationPasswordFile, Md5Helper.CalculateMd5Hash(TargetPasswordForTransfer));
                return targetDestinationPasswordFile;
            }

            return String.Empty;
        }
        /// <summary>
        /// Sets both the dirty and the publish-needed flags to true.
        /// </summary>
        private void ResetBuildRequirementsFlags()
        {
            m_IsDirty = true;
            m_IsPublishNeeded = true;
        }

        /// <summary>
        /// The interface's StartupScreen is stored in the class's StartupObject property.
        /// </summary>
        string IProject.StartupScreen
        {
            [DebuggerStepThrough]
            get { return StartupObject; }
            [DebuggerStepThrough]
            set { StartupObject = value; }
        }

        bool IProject.RequiresBuild
        {
            [DebuggerStepThrough]
            get { return RequiresBuild; }
        }

        /// <summary>
        /// Read directly from the rbq field rather than from a property.
        /// </summary>
        bool IProject.BuildError
        {
            [DebuggerStepThrough]
            get { return rbq; }
        }

        String IProject.FilePath
        {
            [DebuggerStepThrough]
            get { return FilePath; }
        }

        String IProject.FolderPath
        {
            [DebuggerStepThrough]
            get { return FolderPath; }
            [DebuggerStepThrough]
            set { FolderPath = value; }
        }

        TargetPlatform IProject.CurrentTargetPlatform
        {
            [DebuggerStepThrough]
            get { return CurrentTargetPlatform; }
            [DebuggerStepThrough]
            set { CurrentTargetPlatform = value; }
        }

        TargetPlatformVersion IProject.CurrentTargetPlatformVersion
        {
            [DebuggerStepThrough]
            get { return CurrentTargetPlatformVersion; }
            [DebuggerStepThrough]
            set { CurrentTargetPlatformVersion = value; }
        }

        ScreenBorderStyle IProject.DesignerScreenBorderStyle
        {
            [DebuggerStepThrough]
            get { return DesignerScreenBorderStyle; }
            [DebuggerStepThrough]
            set { DesignerScreenBorderStyle = value; }
        }

        String IProject.MainScreenTitle
        {
            [DebuggerStepThrough]
            get { return MainScreenTitle; }
            [DebuggerStepThrough]
            set { MainScreenTitle = value; }
        }

        bool IProject.Topmost
        {
            [DebuggerStepThrough]
            get { return Topmost; }
            [DebuggerStepThrough]
            set { Topmost = value; }
        }

        Point IProject.StartupLocation
        {
            [DebuggerStepThrough]
            get { return StartupLocation; }
            [DebuggerStepThrough]
            set { StartupLocation = value; }
        }

        bool IProject.IsOnScreenKeyboardEnabled
        {
            [DebuggerStepThrough]
            get { return IsOnScreenKeyboardEnabled; }
            [DebuggerStepThrough]
            set { IsOnScreenKeyboardEnabled = value; }
        }

        IOnScreenKeyboardSizeProperties IProject.OnScreenKeyboardSizeProperties
        {
            [DebuggerStepThrough]
            get { return OnScreenKeyboardSizeProperties; }
            [DebuggerStepThrough]
            set { OnScreenKeyboardSizeProperties = value; }
        }

        /// <summary>
        /// The interface member spells "IDs" while the class property spells "Ids"; both refer to
        /// the same value.
        /// </summary>
        bool IProject.IsMultiLanguageTextIDsEnabled
        {
            [DebuggerStepThrough]
            get { return IsMultiLanguageTextIdsEnabled; }
            [DebuggerStepThrough]
            set { IsMultiLanguageTextIdsEnabled = value; }
        }

        /// <summary>
        /// Unlike its neighbours, this member has no DebuggerStepThrough, so the debugger steps
        /// into it.
        /// </summary>
        IEnumerable<string> IProject.VisibleLanguageColumns
        {
            get { return VisibleLanguageColumns; }
            set { VisibleLanguageColumns = value; }
        }

        IKeyboardLayoutInfo IProject.KeyboardLayout
        {
            [DebuggerStepThrough]
            get { return KeyboardLayout; }
            [DebuggerStepThrough]
            set { KeyboardLayout = value; }
        }

        bool IProject.IsKeyPanel
        {
            [DebuggerStepThrough]
            get { return IsKeyPanel; }
        }
        /// <summary>
        /// Reports false when no Terminal is set; otherwise it returns the terminal's own
        /// IsHeadless flag.
        /// </summary>
        bool IProject.IsHeadless
        {
            get
            {
                var prop = Terminal;
                return null != prop && prop.IsHeadless;
            }
        }

        ScreenBorderStyle IProject.BorderStyle
        {
            [DebuggerStepThrough]
            get { return BorderStyle; }
            [DebuggerStepThrough]
            set { BorderStyle = value; }
        }

        System.Windows.Size IProject.ScreenSize
        {
            [DebuggerStepThrough]
            get { return ScreenSize; }
            [DebuggerStepThrough]
            set { ScreenSize = value; }
        }

        IScreenRotation IProject.ScreenRotation
        {
            [DebuggerStepThrough]
            get { return ScreenRotation; }
            [DebuggerStepThrough]
            set { ScreenRotation = value; }
        }

        bool IProject.MaximizeScreenOnStartup
        {
            [DebuggerStepThrough]
            get { return MaximizeScreenOnStartup; }
            [DebuggerStepThrough]
            set { MaximizeScreenOnStartup = value; }
        }

        bool IProject.UseWideScrollbars
        {
            [DebuggerStepThrough]
            get { return UseWideScrollbars; }
            [DebuggerStepThrough]
            set { UseWideScrollbars = value; }
        }

        bool IProject.AutomaticallyTurnOfBacklight
        {
            [DebuggerStepThrough]
            get { return AutomaticallyTurnOfBacklight; }
            [DebuggerStepThrough]
            set { AutomaticallyTurnOfBacklight = value; }
        }

        double IProject.BacklightTimeout
        {
            [DebuggerStepThrough]
            get { return BacklightTimeout; }
            [DebuggerStepThrough]
            set { BacklightTimeout = value; }
        }

        bool IProject.KeepBacklightOnIfNotifierWindowIsVisible
        {
            [DebuggerStepThrough]
            get { return KeepBacklightOnIfNotifierWindowIsVisible; }
            [DebuggerStepThrough]
            set { KeepBacklightOnIfNotifierWindowIsVisible = value; }
        }

        /// <summary>
        /// The setter replaces the whole dictionary instead of going through SetComPortMode. A null
        /// value is allowed here, and SetComPortMode then creates a new dictionary on its next
        /// call.
        /// </summary>
        IDictionary<ComPort, PortMode> IProject.ComPortModes
        {
            [DebuggerStepThrough]
            get { return ComPortModes; }
            [DebuggerStepThrough]
            set { ComPortModes = value; }
        }

        bool IProject.KeyBeep
        {
            [DebuggerStepThrough]
            get { return KeyBeep; }
            [DebuggerStepThrough]
            set { KeyBeep = value; }
        }

        int IProject.InputDelay
        {
            [DebuggerStepThrough]
            get { return InputDelay; }
            [DebuggerStepThrough]
            set { InputDelay = value; }
        }

        String IProject.TimeZoneDisplayName
        {
            [DebuggerStepThrough]
            get { return TimeZoneDisplayName; }
            [DebuggerStepThrough]
            set { TimeZoneDisplayName = value; }
        }

        Int32 IProject.TimeZoneId
        {
            [DebuggerStepThrough]
            get { return TimeZoneId; }
            [DebuggerStepThrough]
            set { TimeZoneId = value; }
        }
        Int32 IProject.RegionLCID
        {
            [DebuggerStepThrough]
            get { return RegionLCID; }
            [DebuggerStepThrough]
            set { RegionLCID = value; }
        }

        bool IProject.AdjustForDaylightSaving
        {
            [DebuggerStepThrough]
            get { return AdjustForDaylightSaving; }
            [DebuggerStepThrough]
            set { AdjustForDaylightSaving = value; }
        }

        IFtpServerSettings IProject.FtpServerSettings
        {
            [DebuggerStepThrough]
            get { return FtpServerSettings; }
            [DebuggerStepThrough]
            set { FtpServerSettings = value; }
        }

        /// <summary>
        /// IsHeadless above reads this same Terminal value, so replacing or clearing it changes
        /// that result.
        /// </summary>
        ITerminal IProject.Terminal
        {
            [DebuggerStepThrough]
            get { return Terminal; }
            [DebuggerStepThrough]
            set { Terminal = value; }
        }

        /// <summary>
        /// Read-only through the interface; no setter is exposed.
        /// </summary>
        TerminalGroup IProject.TerminalGroup
        {
            [DebuggerStepThrough]
            get { return TerminalGroup; }
        }
    }
}
