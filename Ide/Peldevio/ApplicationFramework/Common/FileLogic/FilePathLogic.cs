/*
 * Resolves source and target folder paths for file operations, choosing per FileDirectory between
 * a dialog for User, a caller-supplied folder for External, and the base class's logic for Other.
 * The class is registered with the platform factory for IFilePathLogic and supplies its own logger
 * to the base class through the Log override. Each public method returns a path string, where an
 * empty string means the user cancelled, the folder could not be found or created, or no path
 * resulted. The source lookup also hands back the chosen file name without its extension.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Forms;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.DI.PlatformFactory;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Peldevio.ApplicationFramework.Common.FileLogic
{
    [PlatformFactory(typeof(FilePathLogic), typeof(IFilePathLogic))]
    [PlatformFactoryUsage]
    public class FilePathLogic : FilePathLogicBase
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FilePathLogic));
        #endregion
        #region Properties

        /// <summary>
        /// Gets the <see cref="ILog"/>
        /// </summary>
        protected override ILog Log
        {
            get { return Logger; }
        }

        #endregion
        #region Methods

        ///<inheritdoc/>
        public override string GetTargetPathForFile(FileDirectory fileDirectory, bool showMessageBox = true)
        {
            // With showMessageBox set, every directory except Other has its drive checked through
            // VerifyDrive; the base call below always receives false, whatever the caller passed.
            if (showMessageBox)
            {
                switch (fileDirectory)
                {
                    case FileDirectory.Other:
                        break;
                    default:
                        VerifyDrive(fileDirectory);
                        break;
                }
            }

            // User directories skip the base lookup and return the folder picked in the browse
            // dialog, or an empty string if it is cancelled or the folder is missing.
            if (fileDirectory == FileDirectory.User)
            {
                return BrowseFolder();
            }

            return base.GetTargetPathForFile(fileDirectory, showMessageBox: (false));
        }

        /// <summary>
        /// Adds the File name to the path - The only parameter returned.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileDirectory"></param>
        /// <param name="path"></param>
        /// <param name="subFolder"></param>
        /// <param name="fileExtension"></param>
        /// <param name="filter"></param>
        /// <param name="addSubfolder"></param>
        /// <param name="overWrite"></param>
        /// <param name="isFtpFriendly"></param>
        /// <returns>True if path is correct; otherwise, false.</returns>
        public string CheckAndCorrectTargetPath(string fileName, FileDirectory fileDirectory, string path, string subFolder, string fileExtension, string filter, bool addSubfolder, bool overWrite, bool isFtpFriendly = false)
        {
            // Example: External with a path C:\Out that does not exist first tries to create it;
            // if that fails the method returns empty before any file name is added.
            var targetPath = string.Empty;

            // Enum values other than User, External and Other leave targetPath empty, so the
            // method returns an empty string.
            switch (fileDirectory)
            {
                case FileDirectory.User:
                    targetPath = ShowSaveFileDialog(filter, fileName);
                    break;
                case FileDirectory.External:
                    bool isValidPath = CreateDirectoryIfItDoesNotExist(path);

                    if (isValidPath == false)
                    {
                        return string.Empty;
                    }

                    targetPath = AddFileNameToFolder(path, fileName, fileExtension, overWrite);
                    break;
                case FileDirectory.Other:
                    // The cast calls the IFilePathLogic overload that takes the file name,
                    // extension, overwrite and subfolder options.
                    targetPath = ((IFilePathLogic)this).GetTargetPathForFile(fileDirectory, fileName, fileExtension, overWrite, addSubfolder, subFolder, isFtpFriendly);
                    break;
            }

            // A null result from any branch becomes an empty string, so callers only need to test
            // for empty.
            if (string.IsNullOrEmpty(targetPath))
            {
                return string.Empty;
            }

            return targetPath;
        }

        /// <summary>
        /// fileName is filled only when the User dialog picks a file; for External and Other it
        /// stays empty.
        /// </summary>
        public string CheckAndCorrectSourcePath(out string fileName, FileDirectory fileDirectory, string path, string filter)
        {
            var sourcePath = string.Empty;
            fileName = string.Empty;
            switch (fileDirectory)
            {
                case FileDirectory.User:
                    sourcePath = ShowOpenFileDialog(out fileName, filter);
                    break;
                case FileDirectory.External:
                    // Relative paths are resolved against the process's current directory before
                    // the existence check.
                    path = ParseEnvirons(path);
                    if (IsDirectoryFound(path) == false)
                    {
                        // A missing drive or folder is reported with the resolved path before
                        // returning empty.
                        HandleErrorMessage(string.Format(Texts.PathNotFound, path), Texts.ErrorCaption, null, string.Empty);
                        return string.Empty;
                    }
                    sourcePath = path;
                    break;
                case FileDirectory.Other:
                    sourcePath = GetSourcePathForFile(fileDirectory);
                    break;

            }

            if (string.IsNullOrEmpty(sourcePath))
            {
                return string.Empty;
            }

            return sourcePath;
        }

        #region Private Methods

        private string BrowseFolder()
        {
            var folderDialog = new FolderBrowserDialog();
            // Browsing is rooted at the virtual desktop, so all drives and folders can be reached
            // in this dialog.
            folderDialog.RootFolder = Environment.SpecialFolder.Desktop;
            // Cancelling, or a selection that is no longer an existing directory, gives an empty
            // string.
            if (folderDialog.ShowDialog() != DialogResult.OK)
            {
                return string.Empty;
            }

            if (!Directory.Exists(folderDialog.SelectedPath))
            {
                return string.Empty;
            }
            return folderDialog.SelectedPath;
        }

        private string ShowSaveFileDialog(string filter, string fileName)
        {
            // The dialog opens in the application's startup folder with the suggested file name
            // and yields the full chosen path.
            var saveFile = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = filter,
                FileName = fileName,
                InitialDirectory = PeldevioApplication.StartupPath,
            };

            var result = saveFile.ShowDialog();

            // ShowDialog returns a nullable bool; only an explicit true counts, so closing the
            // dialog yields empty.
            if (result != null && result == true)
            {
                return saveFile.FileName;
            }
            else
            {
                return string.Empty;
            }
        }

        private string ShowOpenFileDialog(out string fileName, string filter)
        {
            fileName = string.Empty;

            var openFile = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = filter,
                InitialDirectory = PeldevioApplication.StartupPath,
            };

            var result = openFile.ShowDialog();
            if (result != null && result == true)
            {
                // Example: choosing C:\Data\report.csv sets fileName to report and returns
                // C:\Data.
                fileName = Path.GetFileNameWithoutExtension(openFile.FileName);
                return Path.GetDirectoryName(openFile.FileName);
            }
            else
            {
                return string.Empty;
            }
        }

        private bool IsDirectoryFound(string path)
        {
            // A path counts as found only when its root exists and the full path exists as a
            // directory.
            if (IsValidDriveLetter(path) == false || Directory.Exists(path) == false)
            {
                return false;
            }
            return true;
        }

        private bool IsValidDriveLetter(string path)
        {
            try
            {
                // Null or empty paths fail, and an ArgumentException from the root lookup is also
                // treated as invalid.
                if (!String.IsNullOrEmpty(path))
                {
                    if (!Directory.Exists(Path.GetPathRoot(path)))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private bool CreateDirectoryIfItDoesNotExist(string path)
        {
            // Existing folders pass straight through; only missing ones go to the base class to
            // create, and its failure makes the result false.
            bool isValid = IsDirectoryFound(path);
            if (isValid == false)
            {
                if (base.CreateDirectoryIfItDoesNotExist(path) == false)
                {
                    return false;
                }
            }
            return true;
        }

        private string ParseEnvirons(string path)
        {
            // Rooted paths such as D:\Logs are returned unchanged.
            if (Path.IsPathRooted(path))
            {
                return path;
            }

            path = Path.GetFullPath(path);
            return path;
        }
        #endregion
        #endregion
    }
}
