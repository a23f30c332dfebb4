using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The members the other parts of the project manager call and no other file holds.
    /// </summary>
    public partial class ProjectManager
    {
        /// <summary>
        /// Measures how long a project takes from opening until the loaded listeners have run.
        /// </summary>
        private readonly LoadTimeStat loadTimeStat = new LoadTimeStat();

        private async Task ExportProjectAsync(string projectPath, bool showMessageBox)
        {
            await this.ExportToFolderAsync(projectPath, showMessageBox);
        }

        /// <summary>
        /// Exports the project into the folder, creating it when missing. With showMessageBox the
        /// user is told where the export went once it is done.
        /// </summary>
        private async Task ExportToFolderAsync(string folder, bool showMessageBox)
        {
            if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            await this.Export(folder);
            if (showMessageBox)
            {
                this.messageBoxService.Value.Show(string.Format(TextsIde.ExportingProjectToFolder, folder), Project.Name);
            }
        }

        /// <summary>
        /// Writes the project's own file as the export's core file and publishes the built project
        /// beside it.
        /// </summary>
        private async Task ExportProjectFilesAsync(string exportPath, string exportFile)
        {
            if (!SaveProject(null)) return;
            File.Copy(Path.Combine(Project.FolderPath, Project.Filename), exportFile, true);
            await BuildProjectInternalAsync(exportPath, false);
        }

        /// <summary>
        /// Builds the project (rebuilding clears the old provisioning output first) and publishes
        /// the result to rstpPath. A failed build publishes nothing and throws, so the caller
        /// reports it.
        /// </summary>
        private async Task BuildProjectInternalAsync(string rstpPath, bool rebuild)
        {
            if (rebuild)
            {
                CleanProvisioningFiles();
            }

            var (success, _) = await BuildProjectAsync(rebuild);
            if (!success || !await this.buildService.Value.PublishAsync(rstpPath))
            {
                throw new InvalidOperationException(TextsIde.ExportingProjectFailed);
            }
        }

        /// <summary>
        /// A headless project has no screens to show, so its engine runs in a console window where
        /// its output can be seen.
        /// </summary>
        private bool IsElementalRun()
        {
            return this.Project != null && this.Project.IsHeadless;
        }

        /// <summary>
        /// The engine is given the project file; a rebuild adds the rebuild switch.
        /// </summary>
        private string GetEngineArguments(bool rebuild)
        {
            var arguments = "\"" + Path.Combine(Project.FolderPath, Project.Filename) + "\"";
            return rebuild ? arguments + " rebuild" : arguments;
        }

        /// <summary>
        /// Brings the target information in line with the project that was just assigned.
        /// </summary>
        private void OnProjectAssigned()
        {
            UpdateTargetInfo();
        }

        /// <summary>
        /// Tells whether an extension newer than the one the project was saved with has to write
        /// the project again. The project records no extension versions, so none is newer.
        /// </summary>
        private bool CheckForSuperiorExtension(string extensionName, bool showMessage)
        {
            return false;
        }

        /// <summary>
        /// Forced tag imports run through the OPC client service when the command line asks for
        /// them (see CheckIfTagsHaveBeenImportedFromCommandLine); no indexed associations are kept
        /// beside them, so there is nothing more to check.
        /// </summary>
        private void CheckIfForcedTagImportIndexedAssociations()
        {
        }

        /// <summary>
        /// A new screen is followed like every other tree item, so its removal reaches the
        /// project manager and its security record goes with it.
        /// </summary>
        private void AttachProjectItemToScreenSecurityRecord(IDesignerProjectItem newDesigner)
        {
            if (newDesigner is IProjectTreeItem treeItem)
            {
                AttachProjectTreeItemEvents(treeItem);
            }
        }

        /// <summary>
        /// Empties the project folder while its contents sit in the temporary copy, so only what
        /// the copy brings back (without the default folders) is in it afterwards.
        /// </summary>
        private void PrepareProjectFolderForSaveAs()
        {
            var folder = Project.FolderPath;
            foreach (var file in Directory.GetFiles(folder))
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
            foreach (var directory in Directory.GetDirectories(folder))
            {
                FileHelper.DeleteDirectory(directory, true);
            }
        }

        /// <summary>
        /// Gives the UI this manager, so it does not look one up in the service container.
        /// </summary>
        private void InitializeProjectManagerUI()
        {
            if (this.projectManagerUI is ProjectManagerUI projectManagerUI)
            {
                projectManagerUI.ProjectManager = this;
            }
        }

        /// <summary>
        /// A removed item changes the project: its dirty state is announced.
        /// </summary>
        private void CallStateChange(IProjectTreeItem projectTreeItem)
        {
            this.projectDirtyStateChanged?.Invoke(projectTreeItem, EventArgs.Empty);
        }

        /// <summary>
        /// True when the project just created is in hand, so its default screen, devices and data
        /// sources can be added to it.
        /// </summary>
        private bool rub()
        {
            return this.Project != null;
        }

        private sealed class LoadTimeStat
        {
            private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(LoadTimeStat));
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();

            /// <summary>
            /// Logs the time since the previous load ended (or the manager was created) and starts
            /// counting again.
            /// </summary>
            public void LoadedNotify()
            {
                Log.InfoFormat("Project loaded in {0} ms", stopwatch.ElapsedMilliseconds);
                stopwatch.Restart();
            }
        }
    }
}
