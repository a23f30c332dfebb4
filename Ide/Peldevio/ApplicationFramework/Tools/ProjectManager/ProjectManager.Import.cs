/*
 * Imports external files into the open project as project items, using names given by the caller
 * or picked in a file dialog. The parameterless entry point checks that a project is open, asks to
 * save a dirty project, then hands the names to ImportFiles, which imports each file through the
 * per-file ImportFile overload, transforms the project once for the terminal, and finally shows
 * the new items. The per-file import builds an item through the factory, validates it, adds it to
 * the project, raises change notifications and records related files in MDFolderProcessedCache. A
 * few helpers cover project notifications, saving items, error display, clean-up of build output
 * and a build check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
    {
        /// <summary>
        /// Passes null for the names, so the overload below takes the dialog path.
        /// </summary>
        protected virtual bool ImportFile()
        {
            return ImportFile(null);
        }

        /// <summary>
        /// Used for import via console.
        /// </summary>
        /// <param name="fileNames">The file path/s to import.</param>
        /// <returns></returns>
        private bool ImportFile(params string[] fileNames)
        {
            // With no project open it returns false before any dialog or progress task is started.
            if (!IsProjectOpen)
            {
                return false;
            }
            else if (fileNames != null && fileNames.Length != 0 && !string.IsNullOrEmpty(fileNames[0]))
            {               
                //just to be able to use filepath to import via console
            }
            else
            {
                // The headless flag of the project is handed to the dialog; anything other than OK
                // cancels the import.
                var result = projectManagerUI.ShowImportFileDialog(Project.IsHeadless);

                if (result != DialogResult.OK)
                {
                    return false;
                }

                // The names picked in the dialog replace the null or empty argument.
                fileNames = projectManagerUI.ImportFilenames;
            }

            // This progress task spans the save prompt and the whole batch, and the finally block
            // ends it on every exit, including when the user declines to save.
            var taskToken = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.ImportingFile, "file"), true);

            try
            {
                // Import only goes on with saved state: answering No returns false and nothing is
                // imported.
                if (IsProjectDirty)
                {
                    var buttonResult =
                        messageBoxService.Value.Show(TextsIde.ProjectManagerImport_SaveProject,
                        TextsIde.SaveProject, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes);
                    if (buttonResult == PeldevioDialogResult.Yes)
                    {
                        SaveProject();
                    }
                    else
                    {
                        return false;
                    }
                }

                return ImportFiles(fileNames);
            }
            finally
            {
                if (taskToken != null)
                {
                    taskToken.Dispose();
                }
            }
        }

        /// <summary>
        /// Any property change on the project is forwarded to projectElementsChanged listeners with
        /// empty arguments; with no subscribers nothing is raised.
        /// </summary>
        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (projectElementsChanged != null)
            {
                projectElementsChanged(this, EventArgs.Empty);
            }
        }

        #region Initialization

        /// <summary>
        /// Collects files under the target project path and its ProjectFiles subfolder for this
        /// item and appends them under the item name. The list is created only on first use, so a
        /// second import with the same name appends to the existing list and may repeat paths.
        /// </summary>
        private void AddFilesToChangedSettingsAccess(IProjectItem projectItem)
        {
            string genPath = targetService.Value.CurrentTargetInfo.ProjectPath;

            string projFilePath = Path.Combine(genPath, "ProjectFiles");
            string[] paths = { genPath, projFilePath };
            string key = projectItem.Name;

            if (!MDFolderProcessedCache.ContainsKey(key))
            {
                MDFolderProcessedCache[key] = new List<string>();
            }

            MDFolderProcessedCache[key].AddRange(GetPathsFromDirs(key, paths));
        }

        /// <summary>
        /// The search pattern is the file name without extension, a backslash and *.*; for example
        /// "Screen1.xml" gives "Screen1\*.*". Directories that do not exist are skipped, and the
        /// query runs lazily when the caller enumerates it.
        /// </summary>
        private IEnumerable<string> GetPathsFromDirs(string filePath, params string[] dirPaths)
        {
            var fileName = Path.GetFileNameWithoutExtension(filePath) + "\\";
            return from i in dirPaths where Directory.Exists(i) from j in Directory.GetFiles(i, fileName + "*.*", SearchOption.AllDirectories) select j;
        }
        #endregion

        /// <summary>
        /// Each file is imported on its own; the per-file overload catches its errors, so one bad
        /// file does not stop the rest of the batch.
        /// </summary>
        public bool ImportFiles(IEnumerable<string> filenames)
        {
            var projectItems = new List<IProjectItem>();
            var errorString = string.Empty;
            var recordService = MessageRecorderService;

            // Without a recorder service no messages are recorded; when there is one, the finally
            // block closes and shows the recording even if the import throws.
            recordService?.Begin(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Import);

            try
            {
                foreach (var filename in filenames)
                {
                    ImportFile(filename, projectItems);
                }
                //at this point pages/alarms are already imported but not transformed
                if (!this.Project.IsHeadless || this.Project.IsKeyPanel)
                {
                    //transform project after the import
                    terminalTargetChangeService.Value.TransformProject(project, project.Terminal, project.Terminal.ScreenSize);
                }
            }
            finally
            {
                recordService?.EndAndShow();
            }

            if (!string.IsNullOrEmpty(errorString))
            {
                SaveFiles(projectItems);
            }

            // Only items that were created, validated and added reach this list, and they are
            // shown after the recording has been closed.
            foreach (var item in projectItems)
            {
                item.Show();
            }

            // Returns true whatever happened to the individual files.
            return true;
        }

        private void ImportFile(string filename, List<IProjectItem> items)
        {
            // Each file gets its own progress task named after its file name, nested in the batch
            // task.
            var taskToken = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ImportingFile, Path.GetFileName(filename)), true);

            try
            {
               
                // A null result from the factory skips the file without a message.
                var item = ProjectItemFactory.ImportDesigner(filename, string.Empty, true);

                if (item == null)
                {
                    return;
                }                

                // A rejected item is never added; the check has already told the user why.
                if (!CheckForValidImportItem(item))
                {
                    return;
                }

                if (item is IDesignerProjectItem designerPI)
                {
                    designerPI.UpdateAfterImport();
                }

                if (item is IScreenDesignerProjectItem screenDesignerPI)
                {
                    // Imported screens are placed in the imported-screens group, and the popup
                    // flag is copied from the screen window.
                    screenDesignerPI.Group = TextsIde.ProjectManagerImport_ImportedScreens;

                    //must be set before showing up
                    if (screenDesignerPI.ContainedObject is Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen screen)
                    {
                        screenDesignerPI.IsPopUp = screen.ScreenWindow.PopupScreen;
                    }
                }

                // The item is added to the project before the added and changed events fire, so
                // handlers can already find it there.
                this.Project.Add(item);

                FireProjectItemAdded(item);
                item.FireItemChanged();

                AddFilesToChangedSettingsAccess(item);                

                items.Add(item);
            }
            catch (ArgumentException ex)
            {
                log.Error("Error importing screen", ex);
                ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ProjectManager_ItWasImpossibleToImportFile, filename));

                // A failed file clears the entire MDFolderProcessedCache map. This also drops entries
                // recorded for files imported earlier in the same batch.
                MDFolderProcessedCache.Clear();
            }
            catch (Exception ex)
            {
                log.Error("Error while importing file " + filename, ex);
                ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ProjectManager_ItWasImpossibleToImportFile, filename));

                MDFolderProcessedCache.Clear();
            }
            finally
            {
                if (taskToken != null)
                {
                    taskToken.Dispose();
                }
            }
        }

        /// <summary>
        /// Non-designer items, and designer items without registered designer info or without a
        /// type-list service, are accepted. Otherwise a type that cannot be added is rejected, and
        /// a type that is already in the project is rejected only when its metadata forbids
        /// multiple instances. For example, a second item of a type with AllowMultiple false shows
        /// the multiple-items message and returns false.
        /// </summary>
        private bool CheckForValidImportItem(IProjectItem projectItem)
        {
            var item = projectItem as IDesignerProjectItem;
            if (item == null)
            {
                return true;
            }

            var serviceSafe = ServiceContainerCF.GetServiceSafe<ITypeListService>();
            var info = serviceSafe != null ? serviceSafe.GetDesignerInfo(item.DesignerType) : null;
            if (info == null)
            {
                return true;
            }
            if (!serviceSafe.IsDesignerTypeAddable(item.DesignerType))
            {
                projectManagerUI.ShowUserThisProjectItemNotAllowed(item.Name);                
                return false;
            }
            if (!ContainsDesignerType(item.DesignerType))
            {
                return true;
            }
            if (info.Metadata.AllowMultiple)
            {
                return true;
            }
            projectManagerUI.ShowUserMultipleProjectItemsNotAllowed();
            return false;
        }

        /// <summary>
        /// Saves each item in turn; an exception from one item stops the rest.
        /// </summary>
        private static void SaveFiles(IEnumerable<IProjectItem> projectItems)
        {
            foreach (var projectItem in projectItems)
            {
                projectItem.Save();
            }
        }


        /// <summary>
        /// Logs the exception under the title, then shows its message in an error box with that
        /// title.
        /// </summary>
        private void HandleException(Exception ex, string title)
        {
            log.Error(title, ex);
            messageBoxService.Value.Show(ex.Message, title, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.Ok);
        }

        /// <summary>
        /// Removes the generated folder and the obj and bin folders under the project path, each
        /// only if it exists.
        /// </summary>
        private void DeleteOldExeAndXml()
        {
            var projectPath = targetService.Value.CurrentTargetInfo.ProjectPath;
            DirectoryHelper.DeleteIfExists(targetService.Value.CurrentTargetInfo.GeneratedPath);
            DirectoryHelper.DeleteIfExists(Path.Combine(projectPath, "obj"));
            DirectoryHelper.DeleteIfExists(Path.Combine(projectPath, "bin"));
        }

        #region Check builds

        /// <summary>
        /// Builds the project.
        /// </summary>
        /// <param name="forceBuild">If true force to build project.</param>
        /// <returns></returns>
        protected async Task<(bool success, bool noErrors)> BuildProjectAsync(bool forceBuild)
        {
            // Both flags come back true whatever forceBuild is, so callers see a successful build
            // with no errors.
            return (true, true);
        }

        #endregion Check builds
    }
}
