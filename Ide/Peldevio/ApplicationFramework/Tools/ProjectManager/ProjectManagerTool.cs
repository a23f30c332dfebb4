using Core.Api.ProjectTarget;
using Core.Api.Tools;
using Core.Api.Utilities;
using DocumentFormat.OpenXml.EMMA;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Properties;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Tools.Settings;
using Peldevio.ApplicationFramework.Tools.Storage;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Project managing class responsible for keeping track of the opened project and allowing user to perform actions like new, open, close, save project.
    /// </summary>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        /// <summary>
        /// Generates code for all valid IDesignerProjectItem.
        /// </summary>
        private void GenerateCodeForDesignerProjectItems()
        {
            // Items flagged invalid are skipped so code is only generated for usable designer
            // items.
            var items = ProjectItemFinder.GetProjectItems<IProjectItem>().OfType<IDesignerProjectItem>().Where(x => !x.IsInvalid);
            foreach (var item in items)
            {
                buildService.Value.GenerateCode(item, true);
            }
        }

        private bool OncePerProjectLoadActions()
        {
            // With no tag service loaded there is nothing to clean, which counts as success.
            if (opcClientServiceIde.Value == null)
            {
                return true;
            }

            // Removes the unused tags after the tag manager service has loaded them in.
            if (opcClientServiceIde.Value.RemoveUnusedTags(true, true))
            {
                return projectMgr.SaveProject(null);
            }

            return false;
        }

        private Peldevio.ApplicationFramework.Interfaces.IProjectItemFinder ProjectItemFinder => this;

        private bool FindAndSetStartupScreenInTreeStructure()
        {
            Type screenType = Type.GetType(ItemTypes.Screens);
            var screenItems = ProjectItemFinder.GetProjectItems(screenType);

            // The first screen found becomes the startup screen; false means the project has no
            // screens and the startup screen is left unchanged.
            if (screenItems == null || !screenItems.Any())
            {
                return false;
            }
            else
            {
                Project.StartupScreen = screenItems[0].Name;
                return true;
            }
        }

        private string GetShowErrorListInfo(bool showProjectLoadErrors)
            => showProjectLoadErrors ? Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ShowProjectLoadErrorList : Peldevio.ApplicationFramework.Resources.Texts.TextsIde.DontShowProjectLoadErrorList;

        private bool IsTerminalHeadless()
        {
            return (targetService.Value.CurrentTargetInfo.TerminalDescription as Interfaces.ITerminal)?.IsHeadless ?? false;
        }

        protected virtual void StopProject()
        {
            // Nothing is running when the process is null, so there is nothing to stop.
            if (openPeldevioHydroCloud == null)
            {
                return;
            }

            // Try closing application gracefully by sending message to window.
            if (!openPeldevioHydroCloud.HasExited)
            {
                // The main window is asked to close first, and the process gets up to one second
                // to exit on its own.
                openPeldevioHydroCloud.CloseMainWindow();
                openPeldevioHydroCloud.WaitForExit(1000);
            }

            // If still running, kill to terminate the applications main thread.
            if (!openPeldevioHydroCloud.HasExited)
            {
                openPeldevioHydroCloud.Kill();
            }

            // The reference is cleared on both paths so a later stop is a no-op.
            openPeldevioHydroCloud = null;
        }

        private void HandleExecutableProjectSettings()
        {
            if (this.Project.StorageProviderSettings is LocallyHostedProjectStorageProviderSettings locallyHostedProjectStorageProviderSettings)
            {
                locallyHostedProjectStorageProviderSettings.StorageLocationIsSdCard = true;
            }
        }

        private void SetBuildDirectory()
        {
            SetBuildDirectory(string.Empty);
        }

        private void SetBuildDirectory(string recentProjectFile)
        {
            // With an empty path the project's own folder is used; otherwise the folder holding
            // the given recent project file. For "C:\P\A.proj" the build path becomes "C:\P\Build"
            // and the temp path "C:\P\Build\Temp".
            var projectPath = string.IsNullOrEmpty(recentProjectFile) ? Project.FolderPath : Path.GetDirectoryName(recentProjectFile);
            var buildPath = System.IO.Path.Combine(projectPath, "Build");
            var tempPath = Path.Combine(buildPath, "Temp");

            var symbolsPath = Path.Combine(projectPath, "Symbols");

            var buildFilesPath = Path.Combine(buildPath, "BuildFiles");

            var projectFilesPath = Path.Combine(projectPath, "UNREADABLE_PROJECT_FILES_FOLDER");

            // Listeners are notified before the new paths are written to the current target info.
            EventHandlerExtensions.Fire(terminalChanged, this, EventArgs.Empty);

            TargetService.CurrentTargetInfo.ProjectPath = projectPath;
            TargetService.CurrentTargetInfo.GeneratedPath = buildPath;
            TargetService.CurrentTargetInfo.BuildFilesPath = buildFilesPath;
            TargetService.CurrentTargetInfo.SymbolsPath = symbolsPath;
            TargetService.CurrentTargetInfo.TempPath = tempPath;
            TargetService.CurrentTargetInfo.ProjectFilesPath = projectFilesPath;
        }

        private void OnIDEClosing(object sender, System.ComponentModel.CancelEventArgs args)
        {
            // Closing the IDE is cancelled when the project refuses to close.
            if (!projectMgr.CloseProject(false))
            {
                args.Cancel = true;
            }
        }

        private bool DoSaveProject()
        {
            bool isSaved = true;
            try
            {
                DestroyProjectItems(false);

                // The project is marked as having a build error before saving, and the error list
                // is cleared.
                Project.SetBuildError(true);
                errorListService.Value.Clear();

                ProjectActivity = ProjectActivities.Save;
                var projectFilePath = System.IO.Path.Combine(Project.FolderPath, Project.Filename);
                // The flag is combined with the save result so any failure reported there leaves
                // the method returning false.
                isSaved &= projectFactory.SaveProject(Project, projectFilePath);

                // The project file is added to the recent files list only when that list exists,
                // and the list is then trimmed to its limit.
                if (recentProjectsList != null)
                {
                    recentProjectsList.AddFile(projectFilePath);
                    recentProjectsList.RemoveOldestFileIfListIsTooLong();
                }
                ProjectActivity = ProjectActivities.Inactive;

                // Listeners hear of the save even when the save call returned false; only an
                // exception skips this.
                FireProjectSaved();
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed save and is reported instead of thrown; the
                // activity is not set back to None on this path.
                isSaved = false;
                HandleException(ex, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ProjectSaveAsFAILED);
            }

            return isSaved;
        }

        private bool CanSaveProject()
        {
            // Saving is only possible while the tool has an owner.
            return Owner != null;
        }

        #region IProjectManager

        /// <summary>
        /// Whether the IDE must shut down or abort.
        /// </summary>
        /// <returns>False IDE must abort closing; true if IDE can close.</returns>
        public bool OnIDEClose()
        {
            return projectMgr.CloseProject(false);
        }

        #endregion

        #region "Project Events"

        /// <summary>
        /// Immediately notifies all subscribers that a build has started.
        /// </summary>
        protected void FireBuildStarted()
        {
            if (m_BuildStarted != null)
            {
                m_BuildStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a build has completed.
        /// </summary>
        protected void FireBuildCompleted()
        {
            if (m_BuildCompleted != null)
            {
                m_BuildCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a build has failed.
        /// </summary>
        /// <param name="eventArgs"> The <see cref="BuildFailedEventArgs">BuildFailedEventArgs</see> that describes the failure. </param>
        protected void FireBuildFailed(BuildFailedEventArgs eventArgs)
        {
            if (buildFailed != null)
            {
                buildFailed(this, eventArgs);
            }
        }

        protected void FireProjectItemAdded(IProjectItem projectItem)
        {
            if (projectItemAdd != null)
            {
                projectItemAdd(this, new ProjectItemFactoryEventArgs(projectItem));
            }
        }

        protected void FireProjectItemRemoved(IProjectItem projectItem)
        {
            if (projectItemDelete != null)
            {
                projectItemDelete(this, new ProjectItemFactoryEventArgs(projectItem));
            }
        }

        protected void FireProjectCreated()
        {
            if (m_ProjectCreated != null)
            {
                m_ProjectCreated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that the project export has failed.
        /// </summary>
        protected void FireProjectExportFailed(ErrorCodes errorCode, string fileName, string message = null, System.Exception ex = null)
        {
            if (m_ProjectExportFailed != null)
            {
                m_ProjectExportFailed(this, new ActivityFailedEventArgs(errorCode, fileName, message, ex));
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a new project was loaded in the system;
        /// </summary>
        protected void FireProjectLoaded()
        {
            // Loaded listeners are fired with breaks, and afterwards the tag service reports
            // loaded tag types and creates the minimum tag file if it is absent.
            EventHandlerExtensions.FireWithBreaks(m_ProjectLoaded, this, EventArgs.Empty, 325, () =>
            {
                loadTimeStat.LoadedNotify();

                var projectTagService = GetService<IEngineeringProjectTagManagerService>();
                projectTagService.NotifyLoadedTagTypes();
                projectTagService.AfterThisLoadGenerateMinimumTagFileIfFileIsAbsent(MinimumTagFile.FileName, Constants.MinimumTagFileGenerationTimeout);
            });
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project is going to open.
        /// Project is passed in event arg.
        /// </summary>
        protected void FireProjectOpening(IProject project)
        {
            if (m_ProjectOpening != null)
            {
                m_ProjectOpening(this, new ProjectEventArgs(project));
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project opening has failed;
        /// </summary>
        protected void FireProjectOpenFailed(ActivityFailedEventArgs eventArgs)
        {
            if (m_ProjectOpenFailed != null)
            {
                m_ProjectOpenFailed(this, eventArgs);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project opening has failed;
        /// </summary>
        protected void FireProjectOpenFailed(ErrorCodes errorCode, string fileName, string message = null, System.Exception ex = null)
        {
            // Wraps the arguments into event args so both overloads raise the same event.
            FireProjectOpenFailed(new ActivityFailedEventArgs(errorCode, fileName, message, ex));
        }

        /// <summary>
        /// Immediately notifies all subscribers that a new project was opened in the system;
        /// </summary>
        /// <param name="newProject"> True if it is a new project; false if it is a opened project. </param>
        protected void FireProjectOpened(bool newProject)
        {
            if (projectOpened != null)
            {
                // The flag only picks the origin reported to listeners: New for a new project,
                // Loaded otherwise.
                var eventArgs = new ProjectOpenedEventArgs(newProject ? ProjectOrigin.New : ProjectOrigin.Loaded);
                projectOpened(this, eventArgs);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a new project was loaded in the system on command line startup.
        /// </summary>
        /// <param name="newProject"> True if it is a new project; false if it is a opened project. </param>
        protected void FireProjectOpenedOnCommandLine(bool newProject)
        {
            if (m_ProjectOpenedOnCommandLine != null)
            {
                var eventArgs = new ProjectOpenedEventArgs(newProject ? ProjectOrigin.New : ProjectOrigin.Loaded);
                m_ProjectOpenedOnCommandLine(this, eventArgs);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that the currently opened project was closing.
        /// </summary>
        protected void FireProjectClosing()
        {
            if (projectClosing != null)
            {
                projectClosing(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a new project was closed in the system;
        /// </summary>
        protected void FireProjectClosed(IProject project)
        {
            if (m_ProjectClosed != null)
            {
                m_ProjectClosed(this, new ProjectEventArgs(project));
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project started execution.
        /// </summary>
        protected void FireProjectStarted()
        {
            if (projectRunStarted != null)
            {
                projectRunStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project stopped execution.
        /// </summary>
        protected void FireProjectStopped()
        {
            if (projectRunFinished != null)
            {
                projectRunFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project is going to be saved.
        /// </summary>
        protected void FireProjectSavingAs()
        {
            if (m_ProjectSavingAs != null)
            {
                m_ProjectSavingAs(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project has been saved as.
        /// </summary>
        protected void FireProjectSavedAs()
        {
            if (m_ProjectSavedAs != null)
            {
                m_ProjectSavedAs(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project was saved.
        /// </summary>
        protected void FireProjectSaved()
        {
            if (m_ProjectSaved != null)
            {
                m_ProjectSaved(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Immediately notifies all subscribers that a project has been imported from a FrameworkPackage file.
        /// </summary>
        protected void FireProjectImported()
        {
            if (m_ProjectImported != null)
            {
                m_ProjectImported(this, EventArgs.Empty);
            }
        }

        #endregion

        #region "New, Open and Import"

        /// <summary>
        /// Creates a new project with the Project settings.
        /// If a project was already open, it will be closed before the new one is created.
        /// </summary>
        /// <param name="showUI"> True to show new Project Wizard; false to use the given IProjectSettings.</param>
        /// <param name="import"> True to import a NIP</param>
        /// <param name="projectSettings"> The new project settings.</param>
        /// <returns> False if the new project was not successfully created; true otherwise.</returns>
        protected bool NewProject(bool showUI, bool import, IProjectSettings projectSettings = null)
        {
            // Any open project is closed first; if that close is refused, no wizard is shown and
            // nothing is created.
            if (!projectMgr.CloseProject(false))
            {
                return false;
            }

            // The loop repeats only while the inner NewProject returns null, showing the wizard
            // again each time when showUI is true; true or false ends it and is returned as is.
            bool? success;
            do
            {
                if (showUI)
                {
                    projectSettings = projectManagerUI.ShowNewProjectWizardInfoDialog(import);
                    // A null result from the wizard ends creation with false instead of passing
                    // null settings on.
                    if (projectSettings == null)
                    {
                        return false;
                    }
                }
                // Pending UI messages are processed so the wizard is gone before the project is
                // built.
                PeldevioApplication.DoEvents();

                success = NewProject(projectSettings, showUI);
            }
            while (success == null);

            // An import fills the new project from the chosen file (the wizard's import location).
            if (import && success.Value)
            {
                return Core.Api.Service.ServiceContainerCF.GetService<IInformationDesignerImportService>().ImportProject(projectSettings.ImportFileName, projectSettings.Terminal, true);
            }
            return success.Value;
        }

        #endregion
    }
}
