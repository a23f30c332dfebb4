/*
 * Checks a proposed project path and name, asks before replacing an existing project, and copies
 * or clears a project folder's files and standard subdirectories for Save As. Path checks run in a
 * fixed order: total length, then the drive root, then a directory length that leaves room for the
 * longest extension and the name limit. Name checks reject designer names and paths before handing
 * off to the name creation service. SaveProjectAs passes a new path to its overload, or asks first
 * and saves in place when the chosen path is the current project file. The recursive copy stops
 * once the shared progressTask reports an abort, and it skips whatever the optional blacklist
 * service ignores.
 */
using DevComponents.DotNetBar;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using static Peldevio.ApplicationFramework.Resources.Constants;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using log4net.Core;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using IMessageBoxService = Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceIde;
using INameCreationService = Peldevio.ApplicationFramework.Interfaces.INameCreationService;
using IProgressTask = Peldevio.ApplicationFramework.Interfaces.IProgressTask;
using IProjectManager = Peldevio.ApplicationFramework.Interfaces.IProjectManager;
using XmlWriter = System.Xml.XmlWriter;
using XmlWriterSettings = System.Xml.XmlWriterSettings;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Tools;
using System.ComponentModel.Composition;
using Core.Api.Tools;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;

using static Peldevio.ApplicationFramework.Tools.PropertySheet.PropertyHelper;


namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// This class manages the main procedures of project manager.
    /// </summary>
    /// <remarks>
    /// 1. Creating a new project
    /// 2. Opening an existing project
    /// 3. Saving a project
    /// 4. Closing the current project
    /// </remarks>
    public partial class ProjectManager : ToolBaseIde, IProjectManager, System.ComponentModel.INotifyPropertyChanged, IProjectItemFinder
    {
        #region Implementation of IProjectManager

        #region Project Validation

        /// <summary>
        /// Validate the directory path and name.
        /// </summary>
        /// <param name="fullPath"> The full path from drive to the project file.</param>
        /// <param name="errorText"> Text to be shown in dialog box if project path is too long.</param>
        /// <returns>true, if the project path is valid; otherwise, false.</returns>
        protected virtual bool IsValidProjectPath(string fullPath, ref string errorText)
        {
            // Total length is checked first, so an over-long path reports only that error; a path
            // exactly MaxProjectPathLength long passes.
            if (fullPath.Length > MaxProjectPathLength)
	        {
                errorText = string.Format(TextsIde.ProjectNameWithPathIsLongerThanCharacters, MaxProjectPathLength);
                return false;
	        }

            if (!IsValidRootedDirectory(fullPath))
            {   
                // The message names only the root of fullPath, because the rooted-directory check
                // is about the drive, not the full directory.
                errorText = string.Format(TextsIde.ProjectPathDriveDoesNotExist, Path.GetPathRoot(fullPath));
                return false;
            }

            // Path.GetDirectoryName returns null for a bare root such as "C:\", and the length
            // check is then skipped.
            string directoryName = Path.GetDirectoryName(fullPath);
            // Max length of projectDirectory = MaxProjectPathLength - ProjectName - 1
            if (directoryName != null && directoryName.Length > MaxProjectPathLength - ProjectExtensions.LongestExtensionLength - ProjectNameLengthConstraint - 1)
            {
                // This bound must stay the same as the one in the condition above. For example,
                // with MaxProjectPathLength 200, LongestExtensionLength 5 and
                // ProjectNameLengthConstraint 50, the directory may be at most 144 characters.
                errorText = string.Format(TextsIde.ProjectDirectoryIsLongerThanCharacters, (MaxProjectPathLength - ProjectExtensions.LongestExtensionLength - ProjectNameLengthConstraint - 1));
                return false;
            }

            return true;
        }

        private bool NameExistsInProject(string name)
        {
            // Project is passed as the scope to search, so Project must not be null here.
            return Project.NameExists(Project, name);
        }

        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="name"> Project name.</param>
        /// <param name="errorText"> Text to be shown in dialog box if name is empty. </param>
        /// <returns>true if the name is valid; otherwise, false</returns>
        protected virtual bool IsValidProjectName(string name, ref string errorText)
        {   
            // Do not check against version suffix
            if(IsExistingDesignerItem(TrimVersionSuffix(name)))
            {   
                // The designer check uses the name with version-suffix characters trimmed, so a
                // numbered copy of a designer name is rejected too.
                errorText = TextsIde.ProjectNameMustNotBeTheSameAsADesigner;
                return false;
            }

            if (IsExistingDesignerPath(name))
            {
                // Designer paths are compared against the full, untrimmed name.
                errorText = TextsIde.ProjectNameMustNotBeTheSameAsADesignerItem;
                return false;
            }

            var nameCreationService = ServiceContainerCF.GetService<INameCreationService>();
            // File-name rules run before general name rules; errorText holds the message from the
            // first check that fails.
            if (!nameCreationService.IsValidFileName(name, ref errorText))
            {
                return false;
            }
            return nameCreationService.IsValidName(name, ref errorText);
        }

        /// <summary>
        /// Names that do not end in a numeric character are returned unchanged. Otherwise TrimEnd
        /// removes every trailing character that appears anywhere in VersionSuffix, one by one, not
        /// the suffix as a whole string.
        /// </summary>
        private string TrimVersionSuffix(string name)
        {
            if(IsVersioningProject(name))
            {
                var paddingChar = VersionConstants.VersionSuffix;
                name = name.TrimEnd(paddingChar.ToCharArray());
            }
            return name;
        }

        private static bool IsVersioningProject(string name)
        {
            if(string.IsNullOrEmpty(name))
            {
                return false;
            }

            // char.IsNumber accepts any Unicode numeric character, not only 0–9; a null or empty
            // name is never treated as versioned.
            return char.IsNumber(name, name.Length - 1);
        }

        private bool TryGetExisting(string destinationPath, ref string fileName)
        {
            // Only the top level of destinationPath is searched. When several project files are
            // present, whichever one the helper lists first is reported.
            var files = DirectoryHelper.GetFiles(destinationPath, "*" + Project.FileExtension);
            if (!files.Any())
            {
                // fileName is left as the caller passed it when no project file is found.
                return false;
            }
            fileName = Path.GetFileName(files.First());
            return true;
        }

        private bool AskForOverwrite(string sourceDirectory, string projectName, bool doSaveAs)
        {
            // Despite its name, sourceDirectory is a project file path: its directory and its name
            // without extension go into the message.
            var oldDirectory = Path.GetDirectoryName(sourceDirectory);

            string message;
            var oldProjectName = Path.GetFileNameWithoutExtension(sourceDirectory);
            var deleteWarning = string.Empty;

            if(doSaveAs)
            {
                // The delete warning is added only for Save As, after a blank line, because that
                // path clears the target directory before copying.
                deleteWarning = Environment.NewLine + Environment.NewLine
                               + TextsIde.AllFilesInTheDirectoryWillBeDeleted;
            }

            message = string.Format(TextsIde.AProjectAlreadyExistsInDoYouWantToReplaceItWith, oldProjectName, projectName, oldDirectory, deleteWarning);

            // Only an explicit Yes counts as consent; closing the dialog or answering No returns
            // false.
            if(messageBoxService.Value.Show(message, TextsIde.ConfirmReplace, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
            {
                return false;
            }

            return true;
        }

        private void CopyContents(string sourceDirectory, string destinationDirectoryPath, bool excludeDefaultDirectories = true)
        {
            const string setup = "Setup";
            // The top-level folder is copied first with the flag set to false. The standard
            // project subdirectories are then handled one by one below.
            FileHelper.CopyDirectory(sourceDirectory, destinationDirectoryPath, false);

            foreach (var directory in Peldevio.ApplicationFramework.Common.Constants.DirectoryConstants.ProjectDirectories())
            {
                // With the default excludeDefaultDirectories, the Setup directory is never copied.
                if(excludeDefaultDirectories && directory.Equals(setup))
                {
                    continue;
                }

                var newSourceDirectory = Path.Combine(sourceDirectory, directory);
                // Standard directories missing from the source are skipped, so no empty folders
                // are created for them.
                if(!Directory.Exists(newSourceDirectory))
                {
                    continue;
                }

                var newDirectory = Path.Combine(destinationDirectoryPath, directory);
                if(!Directory.Exists(newDirectory))
                {
                    Directory.CreateDirectory(newDirectory);
                }
                FileHelper.CopyDirectory(newSourceDirectory, newDirectory, true);
            }
        }

        private bool DeleteOldProjectFilesFromDirectory(string directory)
        {
            try
            {
                // Only the standard project subdirectories and the top-level files are removed;
                // any other subdirectory survives.
                foreach (var dir in Peldevio.ApplicationFramework.Common.Constants.DirectoryConstants.ProjectDirectories())
                {
                    var newSourceDirectory = Path.Combine(directory, dir);
                    DirectoryHelper.DeleteIfExists(newSourceDirectory);
                }

                var files = DirectoryHelper.GetFiles(directory);

                foreach (var file in files)
                {
                    FileHelper.Delete(file);
                }
            }
            catch (IOException e)
            {
                HandleException(e, TextsIde.ProjectSaveAsFAILED);
                return false;
            }
            catch (Exception e)
            {
                HandleException(e, TextsIde.ProjectSaveAsFAILED);
                return false;
            }

            return true;
        }

        #endregion

        #region SaveAs

        /// <summary>
        /// Saves the project under a new name.
        /// </summary>
        /// <param name="uiOwner">Object hosting the user message defaults to the focused element.</param>
        protected bool SaveProjectAs(FrameworkElement uiOwner)
        {
            if (Project == null)
            {
                return false;
            }

            // An empty or whitespace path means the user cancelled, and nothing is saved.
            var path = GetNewProjectFolderPath();
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            var filenameTemp = Path.Combine(Project.FolderPath, Project.Filename);
            // This is an exact string comparison, so a path that differs only in case or
            // separators still goes to the overload as a new location.
            if (path != filenameTemp)
            {
                return SaveProjectAs(path, uiOwner);
            }
            // When the user re-picks the current project file, the prompt has no delete warning,
            // because the project is just saved in place.
            if (AskForOverwrite(filenameTemp, Path.GetFileNameWithoutExtension(filenameTemp), false))
            {
                return SaveProject(uiOwner);
            }

            return false;
        }
        #endregion

        #region Copy Project Contents to directory
        /// <summary>
        /// Subdirectories are copied depth-first before the files at each level. An abort returns
        /// at once and leaves a partial copy at the destination.
        /// </summary>
        private void CopyDirectoryContents(string sourceDirectory, string destinationDirectoryPath)
        {
            foreach(var directory in Directory.GetDirectories(sourceDirectory))
            {
                if (progressTask.IsAborting)
                {
                    return;
                }

                // A blacklisted directory is skipped together with its whole subtree.
                if (IsFileBlacklisted(directory))
                {
                    continue;
                }

                var directoryName = Path.GetFileName(directory);
                Assert.IsNotNull(directoryName, "Impossible code");

                var newDirectory = Path.Combine(destinationDirectoryPath, directoryName);
                // Destination directories that already exist are reused, so the copy merges into
                // existing content.
                if(!DirectoryHelper.Exists(newDirectory))
                {
                    DirectoryHelper.CreateDirectory(newDirectory);
                }
                CopyDirectoryContents(directory, newDirectory);
            }

            foreach(var file in Directory.GetFiles(sourceDirectory))
            {
                if(progressTask.IsAborting)
                {
                    return;
                }

                if(IsFileBlacklisted(file))
                {
                    continue;
                }

                var fileName = Path.GetFileName(file);
                Assert.IsNotNull(fileName, "Impossible code");

                var destination = Path.Combine(destinationDirectoryPath, fileName);
                FileHelper.Copy(file, destination);
            }
        }

        private bool IsFileBlacklisted(string file)
        {
            // The blacklist service is optional and looked up on every call; when it is not
            // registered, nothing is blacklisted.
            var service = ServiceContainerCF.GetServiceSafe<IFileBlacklistService>();
            if(service != null && service.IgnoreFile(file))
            {
                return true;
            }
            return false;
        }
        #endregion
#endregion
    }
}
