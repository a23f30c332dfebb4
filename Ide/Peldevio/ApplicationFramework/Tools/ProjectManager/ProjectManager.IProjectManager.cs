/*
 * Implements IProjectManager explicitly on ProjectManager, so these members can be reached only
 * through an IProjectManager reference, and each one hands off to a class member. Most methods
 * pass their arguments straight through and return the class member's result unchanged. A few map
 * to members with different names or fixed arguments, as ImportProjectUI does by calling
 * NewProject with both flags true and no settings. Each interface event forwards add and remove to
 * a class event, so subscribers join the same delegate list the class raises. ProjectItemLoaded is
 * backed by the rpw event, which FireProjectItemLoaded raises.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Schema;
using System.Xml.Serialization;

using Microsoft.Win32;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        #region Build

        /// <summary>
        /// Passes the item unchanged to the class's FlagForDeletion, with no null check at this
        /// level.
        /// </summary>
        void IProjectManager.FlagForDeletion(IProjectItem projectItem)
        {
            FlagForDeletion(projectItem);
        }

        #endregion Build

        #region New Project/Existing Project

        void IProjectManager.AddProjectItem(IProjectItem projectItem)
        {
            AddProjectItem(projectItem);
        }

        /// <summary>
        /// The ref parameter lets the class method write a message back into the caller's variable,
        /// and the bool comes straight from IsValidProjectPath; IsValidProjectName below works the
        /// same way.
        /// </summary>
        bool IProjectManager.IsValidProjectPath(string projectPath, ref string errorMessage)
        {
            return IsValidProjectPath(projectPath, ref errorMessage);
        }

        bool IProjectManager.IsValidProjectName(string projectName, ref string errorMessage)
        {
            return IsValidProjectName(projectName, ref errorMessage);
        }

        /// <summary>
        /// The occupancy test is whatever lookup NameExistsInProject performs; the interface name
        /// and the class method name differ.
        /// </summary>
        bool IProjectManager.IsProjectNameOccupied(string projectName)
        {
            return NameExistsInProject(projectName);
        }

        bool IProjectManager.IsProjectSupported(string projFileAndPath)
        {
            return IsProjectSupported(projFileAndPath);
        }

        void IProjectManager.NewProject()
        {
            NewProject();
        }

        /// <summary>
        /// Passes false for both leading flags, the values ImportProjectUI sets to true, along with
        /// the caller's settings. That form returns a bool, as its use in ImportProjectUI shows,
        /// and this void member discards it.
        /// </summary>
        void IProjectManager.NewProject(IProjectSettings projectSettings)
        {
            NewProject(false, false, projectSettings);
        }

        bool IProjectManager.NewProjectUI()
        {
            return NewProjectUI();
        }

        void IProjectManager.ImportProject(IProjectSettings projectSettings)
        {
            ImportProject(projectSettings);
        }

        /// <summary>
        /// Goes through the three-argument NewProject rather than ImportProject, with both flags
        /// true and null settings, and returns that call's bool.
        /// </summary>
        bool IProjectManager.ImportProjectUI()
        {
            return NewProject(true, true, null);
        }

        bool IProjectManager.SaveProject(FrameworkElement help)
        {
            return SaveProject(help);
        }

        /// <summary>
        /// The params array is handed on as a single argument, so the class overload receives the
        /// caller's array instance, or null if the caller passed null explicitly.
        /// </summary>
        bool IProjectManager.ImportFile(params string[] sourcePath)
        {
            return ImportFile(sourcePath);
        }

        bool IProjectManager.ImportFile()
        {
            return ImportFile();
        }

        bool IProjectManager.SaveProjectAs(FrameworkElement help)
        {
            return SaveProjectAs(help);
        }

        /// <summary>
        /// Both SaveProjectAs overloads pass the help element through; this one also passes the
        /// target path location.
        /// </summary>
        bool IProjectManager.SaveProjectAs(string projPathLocation, FrameworkElement help)
        {
            return SaveProjectAs(projPathLocation, help);
        }

        void IProjectManager.ShowBackupProject()
        {
            ShowBackupProject();
        }

        void IProjectManager.ShowBackupProject(string projectPathLocation)
        {
            ShowBackupProject(projectPathLocation);
        }

        void IProjectManager.ShowUpgradeAssistant()
        {
            ShowUpgradeAssistant();
        }

        /// <summary>
        /// Arguments are forwarded in the same order, so the password, saving path, project path
        /// and file name keep their positions.
        /// </summary>
        void IProjectManager.Compress(string password, string savingPath, string projectPath, string fileName)
        {
            Compress(password, savingPath, projectPath, fileName);
        }

        void IProjectManager.CompressTo(string password, string projectPath)
        {
            CompressTo(password, projectPath);
        }

        /// <summary>
        /// Awaiting inside an async wrapper gives the caller a new Task, and any exception from the
        /// class method surfaces when that Task is awaited.
        /// </summary>
        async Task IProjectManager.ExportProjectAsync()
        {
            await ExportProjectAsync();
        }

        async Task IProjectManager.ExportProjectAsync(string projectPath, bool showMessageBox)
        {
            await ExportProjectAsync(projectPath, showMessageBox);
        }

        bool IProjectManager.OpenProject()
        {
            return OpenProject();
        }

        bool IProjectManager.OpenProject(string projectPathLocation)
        {
            return OpenProject(projectPathLocation);
        }

        /// <summary>
        /// The backup flag is forwarded unchanged, and the bool result comes from the class's
        /// CloseProject.
        /// </summary>
        bool IProjectManager.CloseProject(bool backup)
        {
            return CloseProject(backup);
        }

        /// <summary>
        /// The interface names this operation after generated folders, but the work is done by
        /// DeleteOldExeAndXml.
        /// </summary>
        void IProjectManager.DeleteGeneratedFolders()
        {
            DeleteOldExeAndXml();
        }

        #endregion Project

        #region Build

        async Task<bool> IProjectManager.CanBuildProjectAsync()
        {
            return await CanBuildProjectAsync();
        }

        /// <summary>
        /// Returns the class method's named tuple unchanged, so callers can tell a cancelled build
        /// from an unsuccessful one by the two flags.
        /// </summary>
        async Task<(bool success, bool cancelled)> IProjectManager.BuildProjectAsync(bool resmakeRequired)
        {
            return await BuildProjectAsync(resmakeRequired);
        }

        #endregion Build

        #region IProjectManager Members

        /// <summary>
        /// Each explicit accessor pair adds to or removes from the class event of the same name. A
        /// handler attached through the interface is therefore called whenever the class raises
        /// that event, and it can be detached through either path.
        /// </summary>
        event EventHandler IProjectManager.BuildStarted
        {
            add { BuildStarted += value; }
            remove { BuildStarted -= value; }
        }

        event EventHandler IProjectManager.BuildCompleted
        {
            add { BuildCompleted += value; }
            remove { BuildCompleted -= value; }
        }

        event EventHandler<BuildFailedEventArgs> IProjectManager.BuildFailed
        {
            add { BuildFailed += value; }
            remove { BuildFailed -= value; }
        }

        event EventHandler<ProjectItemFactoryEventArgs> IProjectManager.ProjectItemAdded
        {
            add { ProjectItemAdded += value; }
            remove { ProjectItemAdded -= value; }
        }

        /// <summary>
        /// Unlike the other events, this one is stored in rpw rather than in a class event named
        /// ProjectItemLoaded, and FireProjectItemLoaded raises that same field.
        /// </summary>
        event EventHandler<ProjectItemFactoryEventArgs> IProjectManager.ProjectItemLoaded
        {
            add { rpw += value; }
            remove { rpw -= value; }
        }

        event EventHandler<ProjectItemFactoryEventArgs> IProjectManager.ProjectItemRemoved
        {
            add { ProjectItemRemoved += value; }
            remove { ProjectItemRemoved -= value; }
        }

        event EventHandler IProjectManager.ProjectCreated
        {
            add { ProjectCreated += value; }
            remove { ProjectCreated -= value; }
        }

        /// <summary>
        /// ProjectExportFailed and ProjectOpenFailed carry ActivityFailedEventArgs, while most
        /// other project events here use plain EventHandler.
        /// </summary>
        event EventHandler<ActivityFailedEventArgs> IProjectManager.ProjectExportFailed
        {
            add { ProjectExportFailed += value; }
            remove { ProjectExportFailed -= value; }
        }

        event EventHandler IProjectManager.ProjectLoaded
        {
            add { ProjectLoaded += value; }
            remove { ProjectLoaded -= value; }
        }

        event EventHandler<ProjectEventArgs> IProjectManager.ProjectOpening
        {
            add { ProjectOpening += value; }
            remove { ProjectOpening -= value; }
        }

        event EventHandler<ActivityFailedEventArgs> IProjectManager.ProjectOpenFailed
        {
            add { ProjectOpenFailed += value; }
            remove { ProjectOpenFailed -= value; }
        }

        event EventHandler<ProjectOpenedEventArgs> IProjectManager.ProjectOpened
        {
            add { ProjectOpened += value; }
            remove { ProjectOpened -= value; }
        }

        /// <summary>
        /// Shares ProjectOpenedEventArgs with ProjectOpened but is backed by its own class event,
        /// so handlers on one are not called for the other.
        /// </summary>
        event EventHandler<ProjectOpenedEventArgs> IProjectManager.ProjectOpenedOnCommandLine
        {
            add { ProjectOpenedOnCommandLine += value; }
            remove { ProjectOpenedOnCommandLine -= value; }
        }

        event EventHandler IProjectManager.ProjectClosing
        {
            add { ProjectClosing += value; }
            remove { ProjectClosing -= value; }
        }

        event EventHandler<ProjectEventArgs> IProjectManager.ProjectClosed
        {
            add { ProjectClosed += value; }
            remove { ProjectClosed -= value; }
        }

        event EventHandler IProjectManager.ProjectStarted
        {
            add { ProjectStarted += value; }
            remove { ProjectStarted -= value; }
        }

        event EventHandler IProjectManager.ProjectStopped
        {
            add { ProjectStopped += value; }
            remove { ProjectStopped -= value; }
        }

        event EventHandler IProjectManager.ProjectSavingAs
        {
            add { ProjectSavingAs += value; }
            remove { ProjectSavingAs -= value; }
        }

        event EventHandler IProjectManager.ProjectSavedAs
        {
            add { ProjectSavedAs += value; }
            remove { ProjectSavedAs -= value; }
        }

        event EventHandler IProjectManager.ProjectSaved
        {
            add { ProjectSaved += value; }
            remove { ProjectSaved -= value; }
        }

        event EventHandler IProjectManager.ProjectImported
        {
            add { ProjectImported += value; }
            remove { ProjectImported -= value; }
        }

        event EventHandler IProjectManager.RecentProjectsListChanged
        {
            add { RecentProjectsListChanged += value; }
            remove { RecentProjectsListChanged -= value; }
        }

        event EventHandler IProjectManager.TargetInfoSet
        {
            add { TargetInfoSet += value; }
            remove { TargetInfoSet -= value; }
        }

        /// <summary>
        /// Takes the text of Filename before its first backslash and appends ".exe". A Filename of
        /// "Panel\Panel.peldevio" gives "Panel.exe". A Filename with no backslash is used whole,
        /// extension included, so "Panel.peldevio" gives "Panel.peldevio.exe". The cast throws if Project
        /// does not implement IProjectItem, and Filename must not be null.
        /// </summary>
        string IProjectManager.GetProjectExecutableName() => ((IProjectItem)Project).Filename.Split('\\')[0] + ".exe";

        /// <summary>
        /// Both lines return the class methods' results typed as the screen interfaces, with the
        /// name passed on unchanged.
        /// </summary>
        IScreenDesignerProjectItem IProjectManager.AddNewScreen(string name) => AddNewScreen(name);
        IScreenGroupProjectItem IProjectManager.AddNewScreenGroup(string name) => AddNewScreenGroup(name);

        async Task IProjectManager.RebuildProjectAsync()
        {
            await RebuildProjectAsync();
        }

        /// <summary>
        /// The resmakeRequired flag passes through just as it does for BuildProjectAsync.
        /// </summary>
        async Task<bool> IProjectManager.RunProjectAsync(bool resmakeRequired)
        {
            return await RunProjectAsync(resmakeRequired);
        }

        /// <summary>
        /// Each call creates new ProjectItemFactoryEventArgs that wrap the given item and uses this
        /// manager as the sender.
        /// </summary>
        void IProjectManager.FireProjectItemLoaded(IProjectItem projectItem)
        {
            // Skips raising when no handler is attached, since invoking a null delegate would
            // throw a NullReferenceException.
            if (rpw != null)
            {
                rpw(this, new ProjectItemFactoryEventArgs(projectItem));
            }
        }

        /// <summary>
        /// Exposes the class's SetTimeSyncSettings under the interface name
        /// ConfigureDefaultTimeSyncSettings, with no arguments.
        /// </summary>
        void IProjectManager.ConfigureDefaultTimeSyncSettings()
        {
            SetTimeSyncSettings();
        }

        #endregion IProjectManager Members
    }
}
