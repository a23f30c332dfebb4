namespace Peldevio.ApplicationFramework.Common.FileLogic
{
    using log4net;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Core.Api.Service;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Base class for retrieving information about directories in the infoTouch
    /// application.
    /// </summary>
    /// <remarks>
    /// CF version.
    /// </remarks>
    public abstract class FilePathLogicBase : IFilePathLogic
    {
        private IDateTimeEditService dateTimeEditService;
        private readonly ILog log = null;

        /// <summary>
        /// Gets log.
        /// </summary>
        /// <value>The log object</value>
        protected virtual ILog Log
        {
            get { return this.log; }
        }

        /// <summary>
        /// Creates a path and a new file name (the filename can contain a
        /// subfolder if the optional param is used) for a file to be exported
        /// to given directory
        /// </summary>
        /// <param name="fileDirectory">new file will be created into this directory</param>
        /// <param name="fileName">Name for the new file being created</param>
        /// <param name="fileExtension">the file type specification for the file being created</param>
        /// <param name="overWrite">when true, then we can overwrite existing file(s)</param>
        /// <param name="addSubfolder">when true, we want to add a subfolder to the directory</param>
        /// <param name="subFolder">the subfolder name to add to the directory</param>
        /// <returns>A string which contains full file name for a new file which will be created when exporting </returns>
        public string GetTargetPathForFile(FileDirectory fileDirectory, string fileName, string fileExtension, bool overWrite, bool addSubfolder, string subFolder)
        {
            if (!this.VerifyDrive(fileDirectory, true))
            {
                return string.Empty;
            }

            var fullPath = this.GetFullPathDirectory(fileDirectory, addSubfolder, subFolder);

            if (string.IsNullOrEmpty(fullPath))
            {
                return string.Empty;
            }

            if (!this.CreateDirectoryIfItDoesNotExist(fullPath))
            {
                return string.Empty;
            }

            if (!this.VerifyDiscSpace(fileDirectory, fullPath))
            {
                return string.Empty;
            }

            return this.AddFileNameToFolder(fullPath, fileName, fileExtension, overWrite);
        }

        /// <summary>
        /// Return target path for file.
        /// </summary>
        /// <param name="fileDirectory">directory</param>
        /// <param name="showMessageBox">show message box</param>
        /// <returns>Target path for file</returns>
        public virtual string GetTargetPathForFile(FileDirectory fileDirectory, bool showMessageBox = true)
        {
            if (!this.VerifyDrive(fileDirectory, showMessageBox))
            {
                return string.Empty;
            }

            var path = this.GetDirectory(fileDirectory);

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            return path;
        }

        /// <summary>
        /// Checks if directory to be written exists.
        /// </summary>
        /// <param name="fileDirectory">The directory to write to.</param>
        /// <param name="showMessageBox">Show message box</param>
        /// <returns>Return <b>true</b> if the file can be written to the directory.
        /// Return <b>false</b>, if file can't be written to the directory.</returns>
        [SuppressMessage("AppBrainz.Strings", "AZ0009:String is culture-sensitive.", Justification="The comparison is culture-sensitive here because we are doing comparisons on texts in the GUI, where culture-sensitivity is desired.")]
        public bool VerifyDrive(FileDirectory fileDirectory, bool showMessageBox = true)
        {
            switch (fileDirectory)
            {
                case FileDirectory.Data_Directory:

                    bool directoryExists = Directory.Exists(this.GetDirectory(fileDirectory));

                    if (!directoryExists)
                    {
                        if (showMessageBox)
                        {
                            HandleErrorMessage(TextsCF.USBCouldNotBeFound, TextsCF.Warning, null, string.Empty);
                        }

                        return false;
                    }

                    break;

                case FileDirectory.Memory_Data_Card_Directory:
                    bool memoryDirectoryExists = Directory.Exists(this.GetDirectory(fileDirectory));

                    if (!memoryDirectoryExists)
                    {
                        if (showMessageBox)
                        {
                            HandleErrorMessage(TextsCF.MemoryCardNotFound, TextsCF.Warning, null, string.Empty);
                        }

                        return false;
                    }

                    break;
                default:
                    break;
            }

            return true;
        }

        private string GetFullPathDirectory(FileDirectory fileDirectory, bool addSubfolder, string subFolder, bool isFtpFriendly = false)
        {
            var path = this.GetDirectory(fileDirectory);

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            if (!addSubfolder)
            {
                return path;
            }

            if (isFtpFriendly)
            {
                subFolder = MakeLiteralFtpFriendly(subFolder);
            }

            return Path.Combine(path, subFolder);
        }

        /// <summary>
        /// Gets directory based on given folder type
        /// </summary>
        /// <param name="fileDirectory">type of directory</param>
        /// <returns>directory path</returns>
        protected string GetDirectory(FileDirectory fileDirectory)
        {
            switch (fileDirectory)
            {
                case FileDirectory.Data_Directory:
                    return Constants.Trend.Directory.Path;
                case FileDirectory.Memory_Data_Card_Directory:
                    return TerminalHelper.ExternalStorageCardPath;
                case FileDirectory.Embedded_Project_Directory:
                    return Path.Combine(PeldevioApplication.StartupPath, Constants.Common.ProjecFolder);
                case FileDirectory.System_Log_Directory:
                    return Path.Combine(PeldevioApplication.StartupPath, Constants.SystemLog.LogFolder);
                case FileDirectory.ReportTemplates:
                    return Path.Combine(PeldevioApplication.StartupPath, Constants.DirectoryConstants.ReportTemplatesFolderPath.Replace('\\', Path.DirectorySeparatorChar));
                default:
                    this.HandleErrorMessage(string.Format(TextsCF.DirectoryDestinationIsNotSupported, fileDirectory), TextsCF.Warning, null, string.Empty);
                    return string.Empty;
            }
        }

        /// <summary>
        /// Creates directory if it doesn't exists
        /// </summary>
        /// <param name="path">directory name</param>
        /// <returns>True if directory exists, false otherwise</returns>
        public bool CreateDirectoryIfItDoesNotExist(string path)
        {
            // IF ALREADY EXISTING DIRECTORY. RETURN TRUE
            if (Directory.Exists(path))
            {
                return true;
            }

            // TRY TO CREATE DIRECTORY
            try
            {
                Directory.CreateDirectory(path);
            }
            catch (Exception e)
            {
                this.HandleErrorMessage(TextsCF.DatabaseExportFailedCreatingDirectory, TextsCF.ErrorCaption, e, string.Empty);
                return false;
            }

            return true;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "previously written code")]
        private bool VerifyDiscSpace(FileDirectory fileDirectory, string path)
        {
            bool result = true;
            if (fileDirectory == FileDirectory.Data_Directory)
            {
                // THIS DESTINATION MIGHT FAIL TO GIVE FREE SPACE INFORMATION.
                // FALLBACK: ALWAYS RETURN TRUE AND LEAVE VERIFICATION FOR LATER
                Peldevio.ApplicationFramework.Interfaces.FREEDISKSPACE freeSpace;
                if (!this.GetAvailableFreeDiskSpace(path, out freeSpace))
                {
                    return true;
                }

                if (150000000UL < freeSpace.TotalNumberOfBytes)
                {
                    return true;
                }

                try
                {
                    Directory.Delete(this.GetDirectory(fileDirectory), true);
                }
                catch (Exception e)
                {
                    this.HandleErrorMessage(TextsCF.USBCouldNotBeFound, TextsCF.Warning, e, string.Empty);
                    return false;
                }

                this.HandleErrorMessage(TextsCF.USBCouldNotBeFound, TextsCF.Warning, null, string.Empty);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Adds file name to folder
        /// </summary>
        /// <param name="filePath">path where file is added</param>
        /// <param name="fileName">name of the file</param>
        /// <param name="fileExtension">extension of the file</param>
        /// <param name="overWrite">controls whether we want to overwrite same name file if exists</param>
        /// <returns>full name for the file being added to the given path</returns>
        protected string AddFileNameToFolder(string filePath, string fileName, string fileExtension, bool overWrite)
        {
            string fullPath;
            try
            {
                fullPath = Path.Combine(filePath, fileName);
            }
            catch (ArgumentException)
            {
                this.HandleErrorMessage(string.Format(TextsCF.FileNameContainsInvalidCharacters, fileName), TextsCF.Warning, null, string.Empty);
                return string.Empty;
            }

            if (!overWrite)
            {
                fullPath += this.GetFileFormatedDateTimeString();
            }

            return fullPath += "." + fileExtension;
        }

        /// <summary>
        /// Returns current time in the format defined with given paramters.
        /// </summary>
        /// <param name="dateTimeDisplayFormat">date time display format</param>
        /// <param name="showSeconds">controls whether we want to show seconds</param>
        /// <param name="showDayOfWeek">controls whether we want to show the day of the week</param>
        /// <param name="prependSpace">Prepend a space</param>
        /// <param name="isFtpFriendly">make it ftp friendly</param>
        /// <returns>timeString Current time formatted based on the parameters.</returns>
        public string GetFileFormatedDateTimeString(DateTimeDisplayFormat dateTimeDisplayFormat = DateTimeDisplayFormat.Date, bool showSeconds = true, bool showDayOfWeek = false, bool prependSpace = true, bool isFtpFriendly = false)
        {
            var timeString = DateTimeStringHelper.CreateTimeString(this.DateTimeEditService.LocalTime, dateTimeDisplayFormat, showSeconds, showDayOfWeek);
            timeString = timeString.Replace('/', '-').Replace(':', '.');

            if (prependSpace)
            {
                timeString = "_" + timeString;
            }

            if (isFtpFriendly)
            {
                timeString = MakeLiteralFtpFriendly(timeString);
            }

            return timeString;
        }

        private string MakeLiteralFtpFriendly(string literal)
        {
            return literal.Replace(' ', '_').Replace('.', '-');
        }

        /// <summary>
        /// Checks if enough space is availble on the given directory.
        /// </summary>
        /// <param name="fileDirectory">The directory to check.</param>
        /// <param name="neededHarddiskSpace">Needed harddisk space [byte]</param>
        /// <param name="path">Path to folder where file should be created</param>
        /// <returns>
        /// Return <b>true</b> if there is enough space on the directory.
        /// Return <b>false</b>, if there isn't enough space on the directory.
        /// </returns>
        public bool VerifyDiscSpace(FileDirectory fileDirectory, ulong neededHarddiskSpace, string path)
        {
            if (fileDirectory == FileDirectory.Data_Directory)
            {
                bool bHasEnoughSpace = this.DoesHaveEnoughSpace(fileDirectory, neededHarddiskSpace, path);

                if (!bHasEnoughSpace)
                {
                    string message = TextsCF.NotEnoughSpaceOnUSBMemory;
                    string caption = TextsCF.Warning;
                    Exception exception = null;
                    string additionalInfo = string.Empty;

                    this.HandleErrorMessage(message, caption, exception, additionalInfo);
                    return false;
                }
            }

            if (fileDirectory == FileDirectory.Memory_Data_Card_Directory)
            {
                if (!this.DoesHaveEnoughSpace(fileDirectory, neededHarddiskSpace, path))
                {
                    this.HandleErrorMessage(TextsCF.NotEnoughSpaceOnMemoryCard, TextsCF.Warning, null, string.Empty);
                    return false;
                }
            }

            if (fileDirectory == FileDirectory.Embedded_Project_Directory)
            {
                if (!this.DoesHaveEnoughSpace(fileDirectory, neededHarddiskSpace, path))
                {
                    this.HandleErrorMessage(TextsCF.NotEnoughSpaceInProjectDirectory, TextsCF.Warning, null, string.Empty);
                    return false;
                }
            }

            if (fileDirectory == FileDirectory.Project_Directory || fileDirectory == FileDirectory.Export_Destination_Directory)
            {
                if (!this.DoesHaveEnoughSpace(fileDirectory, neededHarddiskSpace, path))
                {
                    this.HandleErrorMessage(TextsCF.NotEnoughSpaceInDirectory, TextsCF.Warning, null, string.Empty);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if there is enough free space on the destination path
        /// </summary>
        /// <param name="path">the path to check</param>
        /// <param name="neededHarddiskSpace">the needed space</param>
        /// <returns>True if enough space, false otherwise</returns>
        public bool IsThereEnoughFreeDiskSpace(string path, ulong neededHarddiskSpace)
        {
            return this.DoesHaveEnoughSpace(neededHarddiskSpace, path);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "previously written code")]
        private bool DoesHaveEnoughSpace(FileDirectory fileDirectory, ulong neededHarddiskSpace, string path)
        {
            string discPath = string.Empty;

            if (fileDirectory == FileDirectory.Export_Destination_Directory || fileDirectory == FileDirectory.Project_Directory)
            {
                discPath = System.IO.Path.GetDirectoryName(path);
            }
            else
            {
                discPath = this.GetDirectory(fileDirectory);
            }
            return this.DoesHaveEnoughSpace(neededHarddiskSpace, discPath);
        }

        private bool DoesHaveEnoughSpace(ulong neededHarddiskSpace, string discPath)
        {
            Peldevio.ApplicationFramework.Interfaces.FREEDISKSPACE freeSpace;
            if (this.GetAvailableFreeDiskSpace(discPath, out freeSpace))
            {
                // + 100K to avoid running out of disk space. This solves the problem with discpages which use 72 + limit size (see #835125) on 60kbyte free space.
                return neededHarddiskSpace + 100 * 1024 < freeSpace.FreeBytesAvailableToCaller;
            }

            throw new IOException(TextsCF.FailedAccessibleSizeMethod);
        }

        private bool GetAvailableFreeDiskSpace(string path, out FREEDISKSPACE freeDiskSpace)
        {
            var service = ServiceContainerCF.GetService<INativeAPI>();
            freeDiskSpace = new Interfaces.FREEDISKSPACE();

            return service.GetDiskFreeSpaceEx(path, ref freeDiskSpace);
        }

        /// <summary>
        /// Gets the source path for the file (Export File) i.e. the path from where original file is taken.
        /// </summary>
        /// <param name="fileDirectory">the directory from where the original file is taken</param>
        /// <returns>The source path to run the original file</returns>
        public string GetSourcePathForFile(FileDirectory fileDirectory)
        {
            if (!this.VerifyDrive(fileDirectory, true))
            {
                return string.Empty;
            }

            string directory = this.GetFullPathDirectory(fileDirectory, false, string.Empty);

            if (string.IsNullOrEmpty(directory))
            {
                return string.Empty;
            }

            return directory;
        }

        /// <summary>
        /// Gets the dialog service
        /// </summary>
        private IMessageBoxServiceCF MessageBoxService
        {
            get { return Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceCF>(); }
        }

        /// <summary>
        /// Show a message box with an error message to the user
        /// </summary>
        /// <param name="textMessage">Messages text</param>
        /// <param name="header">and header text</param>
        /// <param name="exception">Exception with callstack used for logging (can be null)</param>
        /// <param name="additionalTextForLog">Optional additional text for log entry</param>
        protected void HandleErrorMessage(string textMessage, string header, Exception exception, string additionalTextForLog)
        {
            var logMessage = string.Format(@"{0} -> Application Message: {1}", textMessage, additionalTextForLog);

            if (exception != null)
            {
                this.Log.Debug(logMessage, exception);
            }

            var messageText = textMessage.GetTranslation();
            var headerText = header.GetTranslation();

            this.MessageBoxService.Show(messageText, headerText, true, null);
        }

        /// <summary>
        /// Gets DateTimeEditService
        /// </summary>
        private IDateTimeEditService DateTimeEditService
        {
            get
            {
                if (this.dateTimeEditService == null)
                {
                    this.dateTimeEditService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IDateTimeEditService>();
                }

                return this.dateTimeEditService;
            }
        }

        /// <summary>
        /// Creates directory if it doesn't exist.
        /// </summary>
        /// <param name="path">The directory path to create.</param>
        /// <returns>Return <b>true</b> if the directory was sucessfully created or if the directory already existed. <b>false</b>
        /// if the directory could not be created.</returns>
        bool IFilePathLogic.CreateDirectoryIfItDoesNotExist(string path)
        {
            return this.CreateDirectoryIfItDoesNotExist(path);
        }

        /// <summary>
        /// Creates a path and a new file name (the filename can contain a subfolder if the optional param is used) for a file to be exported
        /// to given directory.
        /// </summary>
        /// <param name="fileDirectory">New file will be created into this directory.</param>
        /// <param name="fileName">Name for the new file being created.</param>
        /// <param name="fileExtension">The file type specification for the file being created.</param>
        /// <param name="overWrite">When true, then we can overwrite existing file(s).</param>
        /// <param name="addSubfolder">When true, we want to add a subfolder to the directory.</param>
        /// <param name="subFolder">The subfolder name to add to the directory.</param>
        /// <returns>A string which contains full file name for a new file which will be created when exporting.</returns>
        string IFilePathLogic.GetTargetPathForFile(FileDirectory fileDirectory, string fileName, string fileExtension, bool overWrite, bool addSubfolder, string subFolder)
        {
            return this.GetTargetPathForFile(fileDirectory, fileName, fileExtension, overWrite, addSubfolder, subFolder);
        }

        /// <summary>
        /// Return target path for file
        /// </summary>
        /// <param name="fileDirectory">directory</param>
        /// <param name="showMessageBox">show message box</param>
        /// <returns>target path for file</returns>
        string IFilePathLogic.GetTargetPathForFile(FileDirectory fileDirectory, bool showMessageBox)
        {
            return this.GetTargetPathForFile(fileDirectory, showMessageBox);
        }

        /// <summary>
        /// Return the path of the folder with the file in it.
        /// </summary>
        /// <param name="fileDirectory">directory</param>
        /// <param name="isAbsolutePath">when true, the folder is given as an absolute path</param>
        /// <param name="fileName">the file's name; null for the folder's own path</param>
        /// <returns>target path for file, or an empty string when the folder is not there</returns>
        string IFilePathLogic.GetTargetPathForFile(FileDirectory fileDirectory, bool isAbsolutePath, string fileName)
        {
            var path = this.GetTargetPathForFile(fileDirectory, true);

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            if (isAbsolutePath)
            {
                path = Path.GetFullPath(path);
            }

            return fileName == null ? path : Path.Combine(path, fileName);
        }

        /// <summary>
        /// Return target path for file.
        /// </summary>
        /// <param name="fileDirectory">directory</param>
        /// <param name="originalFileName">original file name</param>
        /// <param name="fileExtension">file extension</param>
        /// <param name="overWrite">over write</param>
        /// <param name="addSubfolder">show message box</param>
        /// <param name="subFolder">subfolder user specific, or dataTaggingId</param>
        /// <param name="isFtpFriendly">if true will contain path with underscore</param>
        /// <returns>target path for file</returns>
        string IFilePathLogic.GetTargetPathForFile(Peldevio.ApplicationFramework.Interfaces.FileDirectory fileDirectory, string originalFileName, string fileExtension, bool overWrite, bool addSubfolder, string subFolder, bool isFtpFriendly)
        {
            if (!isFtpFriendly)
            {
                return this.GetTargetPathForFile(fileDirectory, originalFileName, fileExtension, overWrite, addSubfolder, subFolder);
            }

            if (addSubfolder)
            {
                subFolder = MakeLiteralFtpFriendly(subFolder);
            }

            var path = this.GetTargetPathForFile(fileDirectory, originalFileName, fileExtension, overWrite, addSubfolder, subFolder);

            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            string fileName = Path.GetFileName(path);
            return Path.GetDirectoryName(path) + Path.DirectorySeparatorChar + ((IFilePathLogic)this).MakeFileNameFtpFriendly(fileName);
        }

        /// <summary>
        /// Return target path for file: the file is named after the info's file name, or its default name when
        /// none is given, in the info's subfolder; when the subfolder part names a file (it has an extension of letters, as
        /// the print screen's date-stamped name), the file is that name after the file name and the spacer, below
        /// the folder the part may start with, and is not stamped again. A name without extension is a CSV file.
        /// </summary>
        /// <param name="targetPathFileInfo">directory, names and subfolder of the file</param>
        /// <param name="overWrite">over write</param>
        /// <param name="addSubfolder">add the info's subfolder</param>
        /// <param name="isFtpFriendly">if true will contain path with underscore</param>
        /// <returns>target path for file</returns>
        string IFilePathLogic.GetTargetPathForFile(Peldevio.ApplicationFramework.Interfaces.FilePath.TargetPathFileInfo targetPathFileInfo, bool overWrite, bool addSubfolder, bool isFtpFriendly)
        {
            var name = string.IsNullOrEmpty(targetPathFileInfo.FileName) ? targetPathFileInfo.DefaultFileName : targetPathFileInfo.FileName;
            var subFolder = targetPathFileInfo.SubFolder;

            if (Path.HasExtension(subFolder) && System.Linq.Enumerable.All(Path.GetExtension(subFolder).Substring(1), char.IsLetter))
            {
                name = targetPathFileInfo.FileName + targetPathFileInfo.DefaultFileName + Path.GetFileName(subFolder);
                subFolder = Path.GetDirectoryName(subFolder);
                overWrite = true;
                addSubfolder = subFolder.Length > 0;
            }

            var extension = Path.GetExtension(name).TrimStart('.');
            return ((IFilePathLogic)this).GetTargetPathForFile(targetPathFileInfo.FileDirectory, Path.GetFileNameWithoutExtension(name), extension.Length > 0 ? extension : "csv", overWrite, addSubfolder, subFolder, isFtpFriendly);
        }

        /// <summary>
        /// Checks whether the fileDirectory is writable.
        /// </summary>
        /// <param name="fileDirectory">file directory</param>
        /// <param name="showMessageBox">show message box</param>
        /// <returns>true if writable, false otherwise</returns>
        bool IFilePathLogic.VerifyDrive(FileDirectory fileDirectory, bool showMessageBox)
        {
            return this.VerifyDrive(fileDirectory, showMessageBox);
        }

        /// <summary>
        /// Checks if enough space is availble on the given directory.
        /// </summary>
        /// <param name="fileDirectory">The directory to check.</param>
        /// <param name="neededHarddiskSpace">Needed harddisk space [byte]</param>
        /// <param name="path">Path to folder where file should be created</param>
        /// <returns>
        /// Return <b>true</b> if there is enough space on the directory.
        /// Return <b>false</b>, if there isn't enough space on the directory.
        /// </returns>
        bool IFilePathLogic.VerifyDiscSpace(FileDirectory fileDirectory, ulong neededHarddiskSpace, string path)
        {
            return this.VerifyDiscSpace(fileDirectory, neededHarddiskSpace, path);
        }

        /// <summary>
        /// Gets the source path for the file. This is equal to the current directory.
        /// </summary>
        /// <param name="fileDirectory">The directory in which to get the current directory path.</param>
        /// <returns>A string containing the path to the file.</returns>
        string IFilePathLogic.GetSourcePathForFile(FileDirectory fileDirectory)
        {
            return this.GetSourcePathForFile(fileDirectory);
        }

        /// <summary>
        /// Gets the folder that the file is read from.
        /// </summary>
        /// <param name="fileDirectory">The directory the file is read from.</param>
        /// <param name="fileName">The file's name (the folder is the same for every file).</param>
        /// <returns>A string containing the path to the folder.</returns>
        string IFilePathLogic.GetSourcePathForFile(FileDirectory fileDirectory, string fileName)
        {
            return this.GetSourcePathForFile(fileDirectory);
        }

        /// <summary>
        /// Returns current time in the format yyyy-mm-dd_hh.mm.ss
        /// </summary>
        /// <returns>timeString Current time in yyyy-mm-dd_hh-mm-ss format</returns>
        string IFilePathLogic.GetFileFormatedDateTimeString()
        {
            return this.GetFileFormatedDateTimeString();
        }

        /// <summary>
        /// Make file name ftp friendly.
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>file name</returns>
        string IFilePathLogic.MakeFileNameFtpFriendly(string fileName)
        {
            string extension = null;
            string name = Path.GetFileNameWithoutExtension(fileName);

            name = MakeLiteralFtpFriendly(name);

            extension = Path.GetExtension(fileName);
            string result = name + extension;

            return result;
        }

        /// <summary>
        /// Check there is enough free space on the path
        /// </summary>
        /// <param name="path">the path where to check</param>
        /// <param name="neededHarddiskSpace">the amount of space needed</param>
        /// <returns>True if enough, false otherwise</returns>
        bool IFilePathLogic.IsThereEnoughFreeDiskSpace(string path, ulong neededHarddiskSpace)
        {
            return this.IsThereEnoughFreeDiskSpace(path, neededHarddiskSpace);
        }

        /// <summary>
        /// Gets full path directory.
        /// </summary>
        /// <param name="fileDirectory">file directory</param>
        /// <param name="addSubfolder">add sub folder</param>
        /// <param name="subFolder">sub folder</param>
        /// <param name="isFtpFriendly">if path should be ftp friendly</param>
        /// <returns>full path directory</returns>
        string IFilePathLogic.GetFullPathDirectory(FileDirectory fileDirectory, bool addSubfolder, string subFolder, bool isFtpFriendly)
        {
            return this.GetFullPathDirectory(fileDirectory, addSubfolder, subFolder, isFtpFriendly);
        }

        /// <summary>
        /// Returns current time in the format defined with given paramters.
        /// </summary>
        /// <param name="dateTimeDisplayFormat">date time display format</param>
        /// <param name="showSeconds">controls whether we want to show seconds</param>
        /// <param name="showDayOfWeek">controls whether we want to show the day of the week</param>
        /// <param name="prependSpace">Prepend a space</param>
        /// <param name="isFtpFriendly">make it ftp friendly</param>
        /// <returns>timeString Current time formatted based on the parameters.</returns>
        string IFilePathLogic.GetFileFormatedDateTimeString(DateTimeDisplayFormat dateTimeDisplayFormat, bool showSeconds, bool showDayOfWeek, bool prependSpace, bool isFtpFriendly)
        {
            return this.GetFileFormatedDateTimeString(dateTimeDisplayFormat, showSeconds, showDayOfWeek, prependSpace, isFtpFriendly);
        }
    }
}
