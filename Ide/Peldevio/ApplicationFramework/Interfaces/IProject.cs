using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Drawing;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.Windows;
using System.Collections.ObjectModel;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Storage.Settings;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project root item, holding display, terminal, transfer and reference settings.
    /// </summary>
    public interface IProject : IProjectItem, IDynamicPropertyPageSource<IProject>
    {
        bool EnableWatchDogSettings { get; set; }

        bool BuildError { get; }
        /// <summary>
        /// Sets the flag that BuildError then reports.
        /// </summary>
        void SetBuildError(bool state);
        /// <summary>
        /// Path to project folder. This is also the namespace of the project.
        /// </summary>
        string FolderPath { get; set; }

        /// <summary>
        /// Path of the project file.
        /// </summary>
        string FilePath { get; }

        /// <summary>
        /// Returns the designer types that the project knows about.
        /// </summary>
        IList<IDesignerInfo> GetDesignerTypeInfoList();

        string StartupScreen { get; set; }
        /// <summary>
        /// Raised as a changing event, before the startup screen is replaced.
        /// </summary>
        event EventHandler<Events.PropertyChangingEventArgs> StartupObjectChanged;

        TargetPlatform CurrentTargetPlatform { get; set; }

        TargetPlatformVersion CurrentTargetPlatformVersion { get; set; }

        void SetCurrentTargetPlatform(TargetPlatform targetPlatform, TargetPlatformVersion targetPlatformVersion);

        ScreenBorderStyle DesignerScreenBorderStyle { get; set; }

        // Display screensaver.
        bool AutomaticallyTurnOfBacklight { get; set; }

        /// <summary>
        /// Used together with AutomaticallyTurnOfBacklight.
        /// </summary>
        double BacklightTimeout { get; set; }

        bool KeepBacklightOnIfNotifierWindowIsVisible { get; set; }

        // Display title from project.
        string MainScreenTitle { get; set; }

        bool Topmost { get; set; }
        System.Drawing.Point StartupLocation { get; set; }
        ScreenBorderStyle BorderStyle { get; set; }
        System.Windows.Size ScreenSize { get; set; }

        IScreenRotation ScreenRotation { get; set; }

        bool MaximizeScreenOnStartup { get; set; }

        bool IsOnScreenKeyboardEnabled { get; set; }

        IKeyboardLayoutInfo KeyboardLayout { get; set; }

        bool IsKeyPanel { get; }

        bool IsHeadless { get; }

        bool UseWideScrollbars { get; set; }

        IOnScreenKeyboardSizeProperties OnScreenKeyboardSizeProperties { get; set; }

        bool IsMultiLanguageTextIDsEnabled { get; set; }

        event EventHandler MultiLanguageTextIDsEnabledChanged;

        IEnumerable<string> VisibleLanguageColumns { get; set; }

        void AddVisibleLanguageColumn(string column);

        void RemoveVisibleLanguageColumn(string column);

        //Input delay in miliseconds
        int InputDelay { get; set; }

        /// <summary>
        /// The mode set for each COM port.
        /// </summary>
        IDictionary<ComPort, PortMode> ComPortModes { get; set; }

        void SetComPortMode(ComPort comPort, PortMode mode);

        bool TouchBeep { get; set; }

        bool KeyBeep { get; set; }

        string TimeZoneDisplayName { get; set; }

        int TimeZoneId { get; set; }

        int RegionLCID { get; set; }

        bool AdjustForDaylightSaving { get; set; }

        IFtpServerSettings FtpServerSettings { get; set; }

        ITerminal Terminal { get; set; }

        /// <summary>
        /// Read-only; this value follows from Terminal.
        /// </summary>
        TerminalGroup TerminalGroup { get; }

        event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyAdded;
        event EventHandler<ReferencedAssemblyEventArg> ReferencedAssemblyRemoved;

        /// <summary>
        /// Adding or removing an assembly raises ReferencedAssemblyAdded or
        /// ReferencedAssemblyRemoved with its info.
        /// </summary>
        void AddReferencedAssembly(string filePath);
        void RemoveReferencedAssembly(IReferencedAssemblyInfo referencedAddemblyInfo);

        BindingList<IReferencedAssemblyInfo> ReferencedAssemblies { get; }

        // Removes all files in the Build folder
        bool CleanBuildFiles();

        /// <summary>
        /// Tells whether a build is needed before the project can be used.
        /// </summary>
        bool RequiresBuild { get; }
        
        /// <summary>
        /// Project identity, which is read-only.
        /// </summary>
        Guid Guid { get; set; }

        Guid TemplateProjectGuid { get; set; }

        long TemplateProjectFileTicks { get; set; }

        ITemplateScreen TemplateProjectForcedParentScreen { get; set; }

        ITemplateProjectSettings TemplateProjectSettings { get; set; }

        int GenerationNumber { get; set; }

        int ProjectRevision { get; set; }

        void InitNewProject();

        void SetProjectRootDirty();

        void CleanOldProjectFiles(string projectDirectory);

        IVncServerSettings VncServerSettings { get; set; }

        string AlarmButtonShowScreenTarget { get; set; }

        string BeShellMenuPassword { get; set; }

        /// <summary>
        /// Holds all settings that should be checks befor download
        /// </summary>
        BindingList<IPriorityRow> PreTransferCommands { get; set; }

        /// <summary>
        /// Holds all commands that should be executed after download
        /// </summary>
        BindingList<IPriorityRow> PostTransferCommands { get; set; }

        /// <summary>
        /// Defines what to do with files on the target, ie if they should be overwritten or skipped.
        /// </summary>
        OverwriteFilesEnum OverwriteFilesOnTarget { get; set; }

        bool IsProductionMode { get; set; }

        bool IncludeSourceCode { get; set; }

        /// <summary>
        /// The features the project's designers depend on.
        /// </summary>
        IEnumerable<IFeatureDependency> FeatureDependencies { get; }

        IStorageProviderSettings StorageProviderSettings { get; set; }

        bool ScreenCacheDefault { get; set; }

        bool IsGcServerMode { get; set; }

        bool IsPasswordEnableOnTarget { get; set; }

        string TargetPasswordForTransfer { get; set; }

        bool IsRememberZipPasswordEnable { get; set; }

        string PasswordForZip { get; set; }

        WarningsBehavior ScriptWarningsBehavior { get; set; }

        NuGetPackageSources NuGetPackageSources { get; set; }

        ObservableCollection<IPackageReference> InstalledPackages { get; }

        bool SuppressUnsupportedFeatures { get; set; }

        bool IsConvertedFrom2x { get; set; }

        bool ShowErrorUnsupportedAlarmDistributionSettings { get; set; }

        ISystemRequirements SystemRequirements { get; set; }

        GraphicsQualityMode GraphicsQualityMode { get; set; }

        bool ShowUpgradeAssistantButton { get; set; }

        /// <summary>
        /// The settings the extensions keep in the project.
        /// </summary>
        List<Core.Api.Extensions.IExtensionSettings> ExtensionSettings { get; }

        /// <summary>
        /// Whether the panel's FTP server shows its folders under friendly names.
        /// </summary>
        bool FtpServerFriendlyNamesEnabled { get; set; }

        /// <summary>
        /// The watchdog's time-out, used when EnableWatchDogSettings is set.
        /// </summary>
        int WatchDogTimeOut { get; set; }

        /// <summary>
        /// Whether the build reports the system settings this version no longer supports (set by
        /// the project conversion, cleared when the user accepts the change).
        /// </summary>
        bool DoShowErrorUnsupportedSystemSettings { get; set; }

        /// <summary>
        /// Whether the project's structured tags are enabled (the project configuration's setting).
        /// </summary>
        bool StructuredTagsEnabled { get; set; }

        /// <summary>
        /// Whether the project's structured tags are shown as such.
        /// </summary>
        bool StructuredTagsVisualizationEnabled { get; set; }
    }
}
