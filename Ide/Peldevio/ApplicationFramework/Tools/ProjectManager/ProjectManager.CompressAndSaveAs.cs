/*
 * Saves the open project under a new name or location, compresses it into an archive, validates
 * the project names, paths and folders involved, and deletes or disposes the project items queued
 * in _itemsToDelete. Compress makes sure the target directory exists and opens a progress task;
 * CompressTo then saves any unsaved changes before the project factory writes the archive.
 * SaveProjectAs checks the name, path, read-only files and destination folder before it saves and
 * copies the project folder to the new place. It then renames the project file, reopens the
 * project there, saves it again and cleans up the old files. The validation helpers report each
 * problem to the user themselves, so callers only need to stop when they return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public partial class ProjectManager : ToolBaseIde, IProjectManager
    {
        /// <summary>
        /// If the directory cannot be created, the user has already seen an error and the method
        /// returns without compressing. The progress task is disposed in finally, so it closes even
        /// when CompressTo throws, and the exception still propagates.
        /// </summary>
        protected virtual void Compress(string filePath, string password, string errorDialogCaption,
            string informationProgressServiceTaskName)
        {
            if (!EnsureDestinationDirectoryExists(filePath, errorDialogCaption))
                return;

            var infoTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(informationProgressServiceTaskName, true);

            try
            {
                CompressTo(filePath, password);
            }
            finally
            {
                infoTask?.Dispose();
            }
        }

        /// <summary>
        /// Ensures that the destination directory exists, and creates it if necessary.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="errorDialogCaption">The parameter is used to show correct
        /// error Dialog caption or title</param>
        /// <returns>
        /// <c>true</c> if the directory exists, or if it was successfully created; otherwise returns <c>false</c>.
        /// </returns>
        private bool EnsureDestinationDirectoryExists(string filePath, string errorDialogCaption)
        {
            // Any exception from resolving or creating the directory, such as an invalid path or
            // denied access, is caught and turned into the error dialog and a false result.
            try
            {
                string destinationDir = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(destinationDir))
                {
                    Directory.CreateDirectory(destinationDir);
                }
            }
            catch (Exception)
            {
                messageBoxService.Value.Show(
                    TextsIde.CouldNotCreateDestinationDirectory,
                    errorDialogCaption,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Error,
                    PeldevioDialogResult.OK);

                return false;
            }

            return true;
        }

        protected virtual void CompressTo(string filePath, string password)
        {
            // Unsaved changes are saved first so the archive matches what the user sees. If that
            // save fails, compression is skipped silently here.
            if (IsProjectDirty)
            {
                if (!SaveProject())
                    return;
            }
            projectFactory.CompressProject(TargetService.CurrentTargetInfo, filePath, password);
        }

        /// <summary>
        /// The queue is copied to an array and cleared before each round. Items that Delete or
        /// Dispose add to _itemsToDelete are handled in a later round instead of changing the
        /// collection while it is enumerated. When keepFiles is true, items are only disposed and
        /// not deleted.
        /// </summary>
        private void DestroyProjectItems(bool keepFiles)
        {
            while (_itemsToDelete.Count > 0)
            {
                IProjectItem[] items = new IProjectItem[_itemsToDelete.Count];
                _itemsToDelete.CopyTo(items);
                _itemsToDelete.Clear();

                foreach (IProjectItem item in items)
                {
                    if (!keepFiles)
                        item.Delete();

                    var disposable = item as IDisposable;
                    disposable?.Dispose();
                }
            }
        }

        private void DestroyProjectItem(DesignerProjectItem item)
        {
            IScreenDesignerProjectItem screenDesignerProjectItem = FindProjectItem(item);

            if (screenDesignerProjectItem == null)
                return;

            // The item is taken out of the queue before it is deleted, so a later
            // DestroyProjectItems call will not delete or dispose it a second time.
            _itemsToDelete.Remove(screenDesignerProjectItem);

            screenDesignerProjectItem.Delete();
            var disposable = screenDesignerProjectItem as IDisposable;
            disposable?.Dispose();
        }

        private IScreenDesignerProjectItem FindProjectItem(DesignerProjectItem item)
        {
            IScreenDesignerProjectItem findItem = null;

            // Linear search that returns the first queued screen designer item whose Name matches
            // exactly (ordinal, case-sensitive), or null if none does.
            foreach (IProjectItem projectItem in _itemsToDelete)
            {
                //Projectitem must be a screen designer project item.
                if (!(projectItem is IScreenDesignerProjectItem screenDesignerProjectItem))
                    continue;

                //Names must be equal to found the item
                if (screenDesignerProjectItem.Name != item.Name)
                    continue;

                findItem = screenDesignerProjectItem;
                break;
            }
            return findItem;
        }

        protected virtual bool SaveProjectAs(string newFilePath, FrameworkElement uiOwner)
        {
            // Each check below reports its own failure to the user or asks the user, so returning
            // false needs no further message here.
            if (Project == null) //Empty Project no SaveAS...
                return false;
            //Verify project name
            string newName = Path.GetFileName(newFilePath);

            string newProjectName = Path.GetFileNameWithoutExtension(newFilePath);
            if (!IsValidProjectName(newProjectName))
                return false;

            if (!IsValidProjectPath(newFilePath))
            {
                return false;
            }

            //Get/Check folder
            string newFolder = Path.GetDirectoryName(newFilePath);
            // A bare file name such as "Demo" plus the extension has no directory part, so
            // GetDirectoryName gives an empty string and the project's current folder is used.
            if (string.IsNullOrEmpty(newFolder))
                newFolder = Project.FolderPath;

            //Track old project files for later removal.
            string oldProjectName = Project.Name;
            string oldProjectFile = Project.Filename;
            string oldFolder = Project.FolderPath;

            // Read-only files in the old folder stop the operation before anything is saved or
            // copied.
            if (HasReadOnlyFiles(oldFolder))
            {
                return false;
            }

            if (!ValidateProjectDirectory(newFolder, newProjectName))
            {
                return false;
            }

            IProgressTask task = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.SavingProjectAsFile, newName), true, uiOwner, true);

            try
            {
                FireProjectSavingAs();

                // If this save fails, finally still closes the progress task, and neither the
                // reopen nor ProjectSavedAs happens.
                if (!DoSaveProject())
                {
                    return false;
                }

                // The temporary folder sits beside the old project folder under a fresh GUID name,
                // so it cannot clash with an existing folder; for example, C:\Projects\Demo gives
                // C:\Projects\<guid>.
                string tempFolder = Path.Combine(Directory.GetParent(oldFolder).FullName, Guid.NewGuid().ToString());

                //Create temp location of project
                CopyContents(oldFolder, tempFolder, true);

                // The old folder was copied into the temp folder just before this step and is
                // copied back just after it. Files that the preparation changes or removes are
                // therefore present again before the folder is copied to the new location.
                PrepareProjectFolderForSaveAs();

                CopyContents(tempFolder, oldFolder, true);

                //Move from original location to new location.
                CopyContents(oldFolder, newFolder, true);

                //Remove temporary copy of project...
                if (Directory.Exists(tempFolder))
                    FileHelper.DeleteDirectory(tempFolder, false);

                // The copied project file still has its old name inside newFolder; renaming it
                // gives the file the name the user chose.
                FileHelper.RenameFile(Path.Combine(newFolder, oldProjectFile), newFilePath);

                PeldevioApplication.DoEvents();
            }
            finally
            {
                task?.Dispose();
            }

            // Reopening happens after the progress task is closed and outside the try, so the rest
            // of the method works on the project loaded from the new path.
            DoOpenProject(newFilePath);

            //Force save to ensure new packages work.
            bool result = DoSaveProject();
            if (result)
            {
                FireProjectSavedAs();
            }

            //Remove project files from old location.
            Project.CleanOldProjectFiles(oldProjectName);
            return result;
        }

        /// <summary>
        /// Checks the folder for read-only files and reports them to the user.
        /// </summary>
        /// <param name="folder">The folder to check.</param>
        /// <returns><c>true</c> if read-only files were found; otherwise <c>false</c>.</returns>
        private bool HasReadOnlyFiles(string folder)
        {
            IEnumerable<FileInfo> readOnlyFiles = directoryHelper.GetReadOnlyFiles(folder);
            // A null or empty result counts as no read-only files. Otherwise every file name is
            // listed, one per line, under the details text, and true tells the caller to abort.
            if (readOnlyFiles != null && readOnlyFiles.Any())
            {
                string fileNames = string.Join(dgk.aair(74483) + Environment.NewLine, readOnlyFiles.Select(file => file.Name));
                string message = TextsIde.SaveAsFailedDetails + Environment.NewLine + Environment.NewLine + fileNames;

                messageBoxService.Value.Show(message, TextsIde.SaveAsFailed,
                    PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);

                return true;
            }
            return false;
        }

        private bool AskForDestinationSubDirectoryCreation(string path, string newFolder, string projectName)
        {
            string message = string.Format(TextsIde.AProjectAlreadyExistsDoYouWantASubdirectoryCreated, Path.GetFileNameWithoutExtension(path), newFolder, projectName);

            var result = messageBoxService.Value.Show(
                    message,
                    TextsIde.ConfirmCreateSubdirectoryForProject,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question,
                    PeldevioMessageBoxDefaultButton.Button1,
                    PeldevioDialogResult.Yes);

            // Only an explicit Yes allows the save; No returns false and cancels the save.
            return result == PeldevioDialogResult.Yes;
        }

        /// <summary>
        /// Validates the project directory. 
        /// If location does not exists, it is created.
        /// </summary>
        private bool ValidateProjectDirectory(string newFolder, string projectName)
        {
            string parentFolder = Path.GetDirectoryName(newFolder);
            string existingProjectFile = string.Empty;

            // The parent of the target folder is checked first. If it already holds a project, the
            // user is asked whether a subdirectory should be created, and declining stops the
            // save.
            if (!string.IsNullOrWhiteSpace(parentFolder)
                && DirectoryHelper.Exists(parentFolder))
            {
                if (TryGetExisting(parentFolder, ref existingProjectFile))
                {
                    if (!AskForDestinationSubDirectoryCreation(existingProjectFile, parentFolder, projectName))
                    {
                        return false;
                    }
                }
            }

            //Create new location if it does not exists
            if (!DirectoryHelper.Exists(newFolder))
            {
                // A folder that did not exist cannot contain an old project, so creating it is
                // enough.
                DirectoryHelper.CreateDirectory(newFolder);
                return true;
            }

            if (!TryGetExisting(newFolder, ref existingProjectFile))
                return true;

            // This is a plain string comparison, so case or a trailing separator makes the same
            // folder count as different. In that case the user is asked to confirm and the old
            // project files are deleted.
            bool confirmation = Project.FolderPath != newFolder; //not confirmation for the same folder

            string existingProjectPath = Path.Combine(newFolder, existingProjectFile);
            if (!AskForOverwrite(existingProjectPath, projectName, confirmation))
                return false;

            if (confirmation)
            {
                // The result of deleting the files there decides whether the save continues.
                return DeleteOldProjectFilesFromDirectory(newFolder);
            }
            return true;
        }

        private string GetNewProjectFolderPath()
        {
            string newFilename = Project.Filename;

            if (string.IsNullOrEmpty(newFilename))
                newFilename = Project.Name + Project.FileExtension;

            // The dialog opens in the parent of the project folder, so C:\Projects\Demo suggests
            // C:\Projects. A folder with no parent falls back to the project folder itself.
            string newFolder = Path.GetDirectoryName(Project.FolderPath);

            if (string.IsNullOrEmpty(newFolder))
                newFolder = Project.FolderPath;

            if (projectManagerUI.ShowSaveAsDialog(newFilename, newFolder) == System.Windows.Forms.DialogResult.Cancel)
            {
                // Null means the user cancelled and is the only result that is not a chosen file
                // path.
                return null;
            }

            return projectManagerUI.SaveAsFilename;
        }

        private void PushTopLevelProjectItemsForClosing()
        {
            IProjectItem[] projectItems = GetProjectItems(item => item.Parent == Project);

            // Items are closed in the reverse of the order OrderByDependency builds from Name and
            // DependentUpon, with names compared case-insensitively in the current culture. ToList
            // takes a snapshot first, so closing items does not disturb the loop.
            foreach (IProjectItem projectItem in projectItems.OrderByDependency(item => item.Name, item => item.DependentUpon, StringComparer.CurrentCultureIgnoreCase).Reverse().ToList())
            {
                projectItem.Close();
            }
        }

        private bool IsValidProjectPath(string path)
        {
            string reason = string.Empty;
            if (!IsValidProjectPath(path, ref reason))
            {
                messageBoxService.Value.Show(reason, TextsIde.InvalidProjectPathColon, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);

                // Besides the dialog, a path failure raises ProjectOpenFailed with the
                // invalid-path error code; the event text is the caption and the reason joined by
                // a separator.
                FireProjectOpenFailed(ErrorCodes.COMMON_PROJECT_INVALID_PATH, path, TextsIde.InvalidProjectPathColon + dgk.aair(74448) + reason);
                return false;
            }
            return true;
        }

        private bool IsValidProjectName(string projectName)
        {
            string reason = string.Empty;
            // Unlike the path check, an invalid name only shows the dialog and raises no event.
            if (!IsValidProjectName(projectName, ref reason))
            {
                messageBoxService.Value.Show(reason, TextsIde.InvalidProjectName, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                return false;
            }
            return true;
        }

        private bool IsValidRootedDirectory(string path)
        {
            // The result is true only for a rooted path whose root exists. A relative path such as
            // "Work\Demo" returns false, and so does "D:\Work" when no D: drive is present.
            if (path != null && Path.IsPathRooted(path))
            {
                return Directory.Exists(Path.GetPathRoot(path));
            }
            return false;
        }
    }
}
