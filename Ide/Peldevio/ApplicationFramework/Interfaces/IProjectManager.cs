using Core.Component.Api.Design;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Central contract for the open project's lifecycle. State flags and the events below let
    /// other services react to open, load, save, build, run and close without polling.
    /// </summary>
    public interface IProjectManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Settable so a project can be attached directly. The open and close methods are the paths
        /// that raise the lifecycle events.
        /// </summary>
        IProject Project { get; set; }
        bool IsProjectOpen { get; }
        bool IsProjectClosing { get; }
        bool IsProjectDirty { get; }
        bool HasProjectBuildError { get; }
        List<string> RecentProjects { get; }
        ProjectActivities ProjectActivity { get; }
        IProjectManagerUI ProjectManagerUI { get; }
        double TerminalMemorySize {get;}
        bool IsProjectLoading { get; }
        
        /// <summary>
        /// errorText is passed by ref so a false result can carry a user-facing reason back to the
        /// caller.
        /// </summary>
        bool IsValidProjectPath(string fullPath, ref string errorText);
        bool IsValidProjectName(string name, ref string errorText);
        bool IsProjectSupported(string filePath);
        bool IsProjectRunning { get; }

        void NewProject();
        bool NewProjectUI();
        bool SaveProject();
        bool OpenProject();
        bool OpenProject(string filename);
        /// <summary>
        /// userActivated tells a close the user asked for apart from one started by code, such as
        /// before opening another project.
        /// </summary>
        bool CloseProject(bool userActivated);
        bool ImportFile();
        bool ImportFile(params string[] filenames);

        /// <summary>
        /// Adds a new IDesignerProjectItem of the specified designer type to the current project and returns it.
        /// </summary>
        /// <param name="designerType">Type of the designer to add. Must implement IDesignerProjectItem.</param>
        /// <param name="showSettingsUI">If true shows the settings UI. THIS MUST BE FALSE WHEN DURING XML CONVERSION</param>
        /// <param name="hidden">Should new item be hidden in the project tree or shown. If true, it will not be saved in the project xml file.</param>
        /// <param name="name">Name of the new item, if null, it prompts the use for a name.</param>
        /// <returns>Returns referance to the newly added item.</returns>
        IDesignerProjectItem AddNewDesigner(System.Type designerType, bool showSettingsUI, bool hidden, string name);
        /// <summary>
        /// Shorter overloads of AddNewDesigner leave out name, and hidden as well. The XML
        /// conversion rule on showSettingsUI applies to them too.
        /// </summary>
        IDesignerProjectItem AddNewDesigner(System.Type designerType, bool showSettingsUI, bool hidden);
        IDesignerProjectItem AddNewDesigner(System.Type designerType, bool showSettingsUI);
        
        /// <summary>
        /// Items flagged for deletion are held until later rather than removed at once. This
        /// property tells whether any are pending.
        /// </summary>
        bool HasItemsFlaggedForDeletion { get; }
        void FlagForDeletion(IProjectItem projectItem);

        void AddProjectItem(IProjectItem projectItem);

        /// <summary>
        /// Writes the project, saved first when dirty, to a compressed file protected by the password.
        /// </summary>
        void CompressTo(string filePath, string password);

        /// <summary>
        /// Event raised when a project item created
        /// </summary>
        event System.EventHandler<ProjectItemFactoryEventArgs> ProjectItemAdded;

        /// <summary>
        /// Event raised when a project item removed
        /// </summary>
        event System.EventHandler<ProjectItemFactoryEventArgs> ProjectItemRemoved;

        /// <summary>
        /// Event raised when a project is created
        /// </summary>
        event System.EventHandler ProjectCreated;

        /// <summary>
        /// Event raised when a project is loaded
        /// </summary>
        event System.EventHandler ProjectLoaded;

        /// <summary>
        /// Event raised when the project is about to be be opened
        /// </summary>
        event System.EventHandler<ProjectEventArgs> ProjectOpening;

        /// <summary>
        /// Event raised when the project is opened
        /// </summary>
        event System.EventHandler<ProjectOpenedEventArgs> ProjectOpened;

        /// <summary>
        /// Event raised when the project is closing
        /// </summary>
        event System.EventHandler ProjectClosing;

        /// <summary>
        /// Event raised when the project is closed
        /// </summary>
        event System.EventHandler<ProjectEventArgs> ProjectClosed;

        /// <summary>
        /// Event raised when the project is started
        /// </summary>
        event System.EventHandler ProjectStarted;

        /// <summary>
        /// Event raised when the project is stopped
        /// </summary>
        event System.EventHandler ProjectStopped;

        /// <summary>
        /// Event raised when the project is saved
        /// </summary>
        event System.EventHandler ProjectSaved;

        /// <summary>
        /// Event raised when the recent project list changes
        /// </summary>
        event System.EventHandler RecentProjectsListChanged;

        bool HasOtherDirtyProjectItems(IPeldevioDesignerHost designerHost);

        bool IsProjectPublishNeeded { get; }

        bool IsProjectStarting { get; }

        string GenericDriverEngineVersion { get; }

        void RemoveDesigner(IDesignerProjectItem designerProjectItem);

        IDesignerProjectItem GetDesigner(string name);

        bool SaveProjectAs(FrameworkElement help);

        bool SaveProjectAs(string projPathLocation, FrameworkElement help);

        void ShowBackupProject();

        void ShowBackupProject(string projectPathLocation);

        void ShowUpgradeAssistant();

        void Compress(string password, string savingPath, string projectPath, string fileName);

        Task ExportProjectAsync();

        Task ExportProjectAsync(string projectPath, bool showMessageBox);

        void DeleteGeneratedFolders();

        Task<bool> CanBuildProjectAsync();

        Task<(bool success, bool cancelled)> BuildProjectAsync(bool resmakeRequired);

        event EventHandler BuildStarted;

        event EventHandler BuildCompleted;

        event EventHandler<BuildFailedEventArgs> BuildFailed;

        event EventHandler<ProjectItemFactoryEventArgs> ProjectItemLoaded;

        event EventHandler<ActivityFailedEventArgs> ProjectExportFailed;

        event EventHandler<ActivityFailedEventArgs> ProjectOpenFailed;

        event EventHandler<ProjectOpenedEventArgs> ProjectOpenedOnCommandLine;

        event EventHandler ProjectSavingAs;

        event EventHandler ProjectSavedAs;

        event EventHandler ProjectImported;

        event EventHandler TargetInfoSet;

        string GetProjectExecutableName();

        IScreenDesignerProjectItem AddNewScreen(string name);

        IScreenGroupProjectItem AddNewScreenGroup(string name);

        Task RebuildProjectAsync();

        Task<bool> RunProjectAsync(bool resmakeRequired);

        void FireProjectItemLoaded(IProjectItem projectItem);

        void ConfigureDefaultTimeSyncSettings();

        bool IsProjectNameOccupied(string projectName);

        void NewProject(IProjectSettings projectSettings);

        void ImportProject(IProjectSettings projectSettings);

        bool SaveProject(FrameworkElement help);

        bool EnsureProjectSaved(string message);

        /// <summary>
        /// True when the open project runs on the PC runtime (not on a panel).
        /// </summary>
        bool IsRunTimeProject { get; }

        bool ImportProjectUI();
    }
}
