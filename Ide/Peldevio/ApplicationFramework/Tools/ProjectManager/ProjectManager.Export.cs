/*
 * Exports the open project, either into a folder or as a zip archive, after the user picks a
 * target in the export dialog. The zip route first exports into a temporary folder beside the
 * target and then compresses it under a progress task. When the auto-transfer feature is active,
 * it can also upload the archive. The private command wrappers forward to the public build and
 * export methods.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    #region Using

	using Common.Tools;
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.AutoUpdateServer;
    using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;

    #endregion

    public partial class ProjectManager : Peldevio.ApplicationFramework.Tools.ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        /// <summary>
        /// Returns quietly, without exporting, when there is no project, the dialog is cancelled or
        /// the chosen path is empty.
        /// </summary>
        public async Task ExportProjectAsync()
        {
            // When called off the main window's thread, the whole method is re-run on that
            // dispatcher and this call ends, so the dialog and UI state are only touched on the UI
            // thread.
            if (!this.WindowService.MainWindow.CheckAccess()) { await this.WindowService.MainWindow.Dispatcher.InvokeAsync(this.ExportProjectAsync); return; }
            if (this.Project == null) return;
            if (this.projectManagerUI.ShowExportProjectDialog(this.lastExportFolder) == System.Windows.Forms.DialogResult.Cancel) return;
            var exportPath = this.projectManagerUI.ExportProjectFolderPath;
            if (string.IsNullOrEmpty(exportPath)) return;
            // The comparison is case-sensitive, so "out.ZIP" takes the folder branch.
            if (Path.GetExtension(exportPath) == ".zip")
            {
                var exportDirectory = Path.GetDirectoryName(this.projectManagerUI.ExportProjectFolderPath);
                if (string.IsNullOrEmpty(exportDirectory)) throw new InvalidOperationException(dgk.aair(34478));
                this.lastExportFolder = exportDirectory;
                // GetTempFileName is used only for a unique name; the folder is created next to
                // the archive target, not in the system temp directory.
                var tempFolder = Path.Combine(exportDirectory, Path.GetFileNameWithoutExtension(Path.GetTempFileName()));
                if (!Directory.Exists(tempFolder)) Directory.CreateDirectory(tempFolder);
                await this.ExportToFolderAsync(tempFolder, false);
                var progressService = ServiceContainerCF.GetService<IInformationProgressService>();
                var progressTask = default(IProgressTask);
                // The task is also stored in publishTask, and disposing it in the finally ends the
                // progress display even if compression throws.
                this.publishTask = progressTask = progressService.BeginTask(dgk.aair(34444), true, null, true);
                try
                {
                    ProjectOutputZipper.CompressExcludeDataProxyLockedFile(exportPath, tempFolder, null);
                }
                finally
                {
                    if (progressTask != null) ((IDisposable)progressTask).Dispose();
                }

                if (this.featureSecurityServiceIde.Value.IsActivated<AutoTransferUploadFeature>() == true)
                {
                    // Cancelling here skips only the upload; the archive has already been written.
                    if (this.messageBoxService.Value.Show(dgk.aair(34560), dgk.aair(37097), PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Ok) == PeldevioDialogResult.Cancel) return;
                    this.autoUpdateService.UploadRuntimes(exportPath);
                }
            }
            else
            {
                var fileName = Path.GetFileNameWithoutExtension(exportPath);
                var exportDirectory = Path.GetDirectoryName(exportPath);
                if (string.IsNullOrEmpty(exportDirectory)) return;
                this.lastExportFolder = exportDirectory;
                // For "C:\out\MyProj.v2" the target is "C:\out\MyProj"; for "C:\out\" the file
                // name is empty and export goes straight into "C:\out".
                var targetFolder = string.IsNullOrEmpty(fileName) ? exportDirectory : Path.Combine(exportDirectory, Path.GetFileNameWithoutExtension(exportPath));
                await this.ExportToFolderAsync(targetFolder, false);
            }
        }

        /// <summary>
        /// Builds the export file path inside exportPath; any failure raises the export-failed
        /// event and is then handled, not rethrown.
        /// </summary>
        private async Task Export(string exportPath)
        {
            var exportCoreXmlFile = dgk.aair(37865);
            try
            {
                var exportFile = Path.Combine(exportPath, exportCoreXmlFile);
                await this.ExportProjectFilesAsync(exportPath, exportFile);
            }
            catch (Exception ex)
            {
                this.FireProjectExportFailed(ErrorCodes.ExportProject, exportPath, TextsIde.ExportingProjectFailed, ex);
                this.HandleException(ex, TextsIde.ExportingProjectFailed);
            }
        }

        /// <summary>
        /// Awaits BuildProjectAsync and returns its success and cancel flags unchanged.
        /// </summary>
        private async Task<(bool isSuccess, bool isCanceled)> BuildProjectCommandAsync(bool isBackgroundBuild)
        {
            return await BuildProjectAsync(isBackgroundBuild);
        }

        private async Task<bool> CanBuildProjectCommandAsync()
        {
            return await CanBuildProjectAsync();
        }

        private async Task ExportProjectCommandAsync()
        {
            await ExportProjectAsync();
        }
    }
}
