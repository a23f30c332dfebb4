#region Using directives

using CsvHelper;
using CsvHelper.Configuration;
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Core.Utilities.Utilities;
using Core.Utilities.Assertion;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Query;
using Storage.Threading;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IController = Peldevio.ApplicationFramework.Storage.Common.IStorage;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// CF class offering internal functions for ToolsCF classes regarding exporting and importing csv files. 
    /// </summary>
    public partial class DatabaseImportExportServiceCF : IDatabaseImportExportService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(DatabaseImportExportServiceCF));
        private const char TextComma = ',';
        private const char TextSemicolon = ';';                
        private const string Underscore = "_";        
        const int MaxFilesInFolderCHMI = 90;

        readonly IActionConsumer actionConsumer;
        private readonly LazyCF<ISystemSettings> mSettings;
        private readonly bool isCEPlatform;
        NotificationLogic notificationLogic;
        IFilePathLogic mFilePathLogic;
        IAlarmServer alarmServer;
        readonly ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService;
        FileHelperCF fileHelperCf;

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseImportExportServiceCF"/> class.
        /// </summary>
        public DatabaseImportExportServiceCF(ILazy<Core.Api.GlobalReference.IGlobalReferenceService> globalReferenceService, LazyCF<ISystemSettings> systemSettings, IActionConsumer actionConsumer, bool isCEPlatform)
        {
            Assert.IsNotNull(globalReferenceService);
            this.isCEPlatform = isCEPlatform;
            this.globalReferenceService = globalReferenceService;
            this.mSettings = systemSettings;
            this.actionConsumer = actionConsumer;
        }

        public DatabaseImportExportServiceCF() : this(
            Core.Api.Service.ServiceContainerCF.GetServiceLazy<Core.Api.GlobalReference.IGlobalReferenceService>(),
            new LazyCF<ISystemSettings>(() => GlobalsBase.Instance.SystemSettings),
            new Peldevio.ApplicationFramework.Common.Threading.ActionConsumer(typeof(DatabaseImportExportServiceCF).FullName, priority: System.Threading.ThreadPriority.Normal, yieldBetweenJobs: false),
            !PeldevioApplication.UseVNextTarget)
        {
        }

        /// <summary>
        /// Sets the export path of the given parameters.
        /// </summary>
        private void ExportToFile(IDatabaseExportParams exportParams)
        {
            var isFtpFriendly = mSettings.Value.FtpServerFriendlyNamesEnabled;
            var useSubFolder = this.SetSubfolder(exportParams, out var addSubfolder, isFtpFriendly);
            this.AdjustSubfolder(exportParams, ref useSubFolder, ref addSubfolder);

            if (isCEPlatform)
            {
                this.SetExportPath(exportParams, addSubfolder, useSubFolder, isFtpFriendly);
            }
            else
            {
                this.SetTargetPathIfNeeded(exportParams, addSubfolder, useSubFolder, isFtpFriendly);
            }
        }

        /// <summary>
        /// Exports to file.
        /// </summary>
        private void ExportToFile(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds,
            IList<string> sortedColumns, bool overWriteOlderFiles, bool groupByDate, int encodingCodePage, Action onFinishedAction)
        {
            if (!InformationBeforeExport())
            {
                return;
            }

            var exportParams = new DatabaseExportParams
            {
                DatabaseName = databaseName,
                TableName = tableName,
                CSVFileDirectory = csvFileDirectory,
                GroupName = groupName,
                FileName = fileName,
                Path = path,
                Overwrite = overwrite,
                DelimitedWithComma = delimitedWithComma,
                ShowMilliseconds = showMilliseconds,
                SortedColumns = sortedColumns,
                OverwriteOlderFiles = overWriteOlderFiles,
                GroupByDate = groupByDate,
                EncodingCodePage = encodingCodePage
            };

            this.ExportToFile(exportParams);

            this.actionConsumer.Enqueue(() => this.Export(exportParams), onFinishedAction);
        }

        private bool InformationBeforeExport()
        {
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                MessageBoxService.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.NoDatabaseExportInSimulationMode), "", true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Exports to file.
        /// </summary>
        protected virtual void Export(IDatabaseExportParams databaseData)
        {
            DatabaseExportToCSV(databaseData);
        }

        /// <summary>
        /// Exports the database to an csv file.
        /// </summary>
        /// <param name="parameters">The csv export parameters.</param> 
        /// <remarks>Do not change the signature!! And do not write to output fields - it's not allowed to change the structure!!!</remarks>
        protected void DatabaseExportToCSV(object parameters)
        {
            if (parameters is not IDatabaseExportParams exportParams || string.IsNullOrEmpty(exportParams.Path))
            {
                return;
            }

            // get the controller for the databasename given by args
            var controller = GetController(exportParams.DatabaseName);
            //check db and table
            if (controller == null || !controller.Scheme.TableExists(exportParams.TableName))
            {
                return;
            }

            //adding alarms, if alarm table is about to be exported
            OnExportAdditionalEntries(exportParams);

            UpdateNotificationMessage(exportParams);

            WriteToCSVFile(exportParams);

            //Hide notification popup at the end of export
            Notification.HideNotification();
        }

        /// <summary>
        /// Gets the database controller by specified database name.
        /// </summary>
        /// <param name="databaseName">The database name.</param>
        /// <returns>The database controller.</returns>
        private IController GetController(string databaseName)
        {
            return StorageCacheService.GetStorage(databaseName);
        }

        /// <summary>
        /// Handles actions which should be done before exporting into csv file (writes the alarms to the database)
        /// </summary>
        /// <param name="exportParams">The export parameters</param>
        private void OnExportAdditionalEntries(IDatabaseExportParams exportParams)
        {
            if (IsExportingAlarmDatabase(exportParams))
            {
                if (IsExportingAlarmTable(exportParams))
                {
                    WriteAlarmsToDatabase();
                }
            }
        }

        /// <summary>
        /// Updates the notification message.
        /// </summary>
        /// <param name="exportParams">The export parameters.</param>
        private void UpdateNotificationMessage(IDatabaseExportParams exportParams)
        {
            if (exportParams.CSVFileDirectory != FileDirectory.Internal)
            {
                var notificationTextExportingDatabase = MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowExportingDatabase);
                var notificationMessage = string.Format(notificationTextExportingDatabase, exportParams.TableName);
                Notification.UpdateNotificationMessage(notificationMessage, 3, true);
            }
        }

        /// <summary>
        /// Sets the subfolder.
        /// </summary>
        /// <param name="databaseData">The database data.</param>
        /// <param name="addSubfolder">The add subfolder.</param>
        protected string SetSubfolder(IDatabaseExportParams databaseData, out bool addSubfolder, bool isFtpFriendly = false)
        {
            addSubfolder = false;
            if (string.IsNullOrEmpty(databaseData.GroupName))
            {
                return string.Empty;
            }

            addSubfolder = true;
            var individualDirectory = Underscore + databaseData.GroupName;

            var currentDateString = GetCurrentDateFolderString(databaseData, individualDirectory, isFtpFriendly);

            if (string.IsNullOrEmpty(currentDateString))
            {
                return individualDirectory;
            }

            return individualDirectory + Path.DirectorySeparatorChar + currentDateString;
        }

        /// <summary>
        /// Checks the and sets the export path.
        /// </summary>
        /// <remarks>Do not change the signature!! And do not write to output fields - it's not allowed to change the structure!!!</remarks>
        protected virtual IDatabaseExportParams CheckAndSetImportPath(IDatabaseExportParams databaseData)
        {
            if (PeldevioApplication.IsInvNextSimulationMode)
            {
                MessageBoxService.Show(MultiLanguageCFExtension.GetTranslation(TextsCF.NoDatabaseImportInSimulationMode), "", true);
                return null;
            }

            var path = FilePathLogic.GetSourcePathForFile(databaseData.CSVFileDirectory, databaseData.FileName);

            //csv demo file must be searched in packages directory, because of write protected USB Stick
            var packagesFolderCsvPath = Path.Combine(GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID, "CSVFiles");
            path = Path.Combine(path, path?.Length == 2 ? packagesFolderCsvPath : "");                        

            if (string.IsNullOrEmpty(path))
            {
                databaseData.Path = string.Empty;
            }
            else
            {
                databaseData.Path = path;
            }

            return databaseData;
        }

        private IFilePathLogic FilePathLogic => mFilePathLogic ??= Core.Api.Service.ServiceContainerCF.GetService<Core.Api.DI.PlatformFactory.IPlatformFactoryService>()
            .Create<IFilePathLogic>();

        private FileHelperCF FileHelper => fileHelperCf ??= new FileHelperCF();

        private IAlarmServer AlarmServer => alarmServer ??= globalReferenceService.Value.GetObject<IAlarmServer>("IOPCAlarmAndEvent");

        /// <summary>
        /// The storage the alarm server keeps its alarms in.
        /// </summary>
        private const string AlarmServerStorageName = "AlarmServerStorage";

        private static bool IsExportingAlarmDatabase(IDatabaseExportParams exportParams)
        {
            return exportParams.DatabaseName == AlarmServerStorageName;
        }

        private bool IsExportingAlarmTable(IDatabaseExportParams exportParams)
        {
            return AlarmServer != null && exportParams.TableName == AlarmServer.DataBaseTableName;
        }

        /// <summary>
        /// An export to the internal directory is kept beside the runtime: it gets no group or date subfolder.
        /// </summary>
        private void AdjustSubfolder(IDatabaseExportParams exportParams, ref string useSubFolder, ref bool addSubfolder)
        {
            if (exportParams.CSVFileDirectory != FileDirectory.Internal)
            {
                return;
            }

            useSubFolder = string.Empty;
            addSubfolder = false;
        }

        private void WriteAlarmsToDatabase()
        {
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (AlarmServer == null)
            {
                return;
            }


            //update ui status message
            var notificationStatusMessage = MultiLanguageCFExtension.GetTranslation(TextsCF.WritingAlarmsToDatabase);
            Notification.UpdateNotificationMessage(notificationStatusMessage, 3, true);

            //Wait until all alarms are sent            
            AlarmServer.PrepareDatabaseForExport();

            //Hide notification popup at the end of export
            Notification.HideNotification();
        }


        /// <summary>
        /// Writes the table to the csv file.
        /// </summary>
        /// <param name="databaseData">The database data.</param>
        private void WriteToCSVFile(IDatabaseExportParams databaseData)
        {
            UpdateNotificationForInternalDirectory(databaseData);
            if (!string.IsNullOrEmpty(databaseData.Path))
            {
                WriteTableToCsv(databaseData);
            }
        }

        /// <summary>
        /// Sets the internal file path and name if not already done via Export function
        /// </summary>
        /// <param name="exportParams">The export parameters.</param>
        /// <param name="addSubfolder">if set to <c>true</c> [add subfolder].</param>
        /// <param name="subFolderStructure">The sub folder structure.</param>
        /// <param name="isFtpFriendly">The is FTP friendly.</param>
        private void SetExportPath(IDatabaseExportParams exportParams, bool addSubfolder, string subFolderStructure, bool isFtpFriendly)
        {
            var tableNameUppercase = exportParams.TableName.ToUpperInvariant();

            if (addSubfolder)
            {
                if (exportParams.OverwriteOlderFiles)
                {
                    var directory = FilePathLogic.GetFullPathDirectory(exportParams.CSVFileDirectory, true, subFolderStructure, isFtpFriendly);
                    DeleteOlderFiles(directory);
                }
            }

            exportParams.Path = FilePathLogic.GetTargetPathForFile(new TargetPathFileInfo(exportParams.CSVFileDirectory, exportParams.FileName, tableNameUppercase, subFolderStructure, null), exportParams.Overwrite, addSubfolder, isFtpFriendly);
        }

        /// <summary>
        /// Sets the file path and name if no path is given or FTP friendly names are used
        /// </summary>
        /// <param name="exportParams">The export parameters.</param>
        /// <param name="addSubfolder">if set to <c>true</c> [add subfolder].</param>
        /// <param name="subFolderStructure">The sub folder structure.</param>
        /// <param name="isFtpFriendly">The is FTP friendly.</param>
        private void SetTargetPathIfNeeded(IDatabaseExportParams exportParams, bool addSubfolder, string subFolderStructure, bool isFtpFriendly)
        {
            if (string.IsNullOrEmpty(exportParams.Path) || isFtpFriendly)
            {
                var tableNameUppercase = exportParams.TableName.ToUpperInvariant();
                exportParams.Path = FilePathLogic.GetTargetPathForFile(new TargetPathFileInfo(exportParams.CSVFileDirectory, exportParams.FileName, tableNameUppercase, subFolderStructure, exportParams.FileName), exportParams.Overwrite, addSubfolder, isFtpFriendly);
            }
        }

        /// <summary>
        /// Shows the exporting notification when exporting to the internal directory
        /// </summary>
        /// <param name="exportParams">The export parameters.</param>
        private void UpdateNotificationForInternalDirectory(IDatabaseExportParams exportParams)
        {
            if (exportParams.CSVFileDirectory != FileDirectory.Internal)
            {
                return;
            }

            if (!string.IsNullOrEmpty(exportParams.Path))
            {
                var notificationTextExportingDatabase = MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowExportingDatabase);
                var notificationMessage = string.Format(notificationTextExportingDatabase, exportParams.TableName);
                Notification.UpdateNotificationMessage(notificationMessage, 3, true);
            }
        }

        /// <summary>
        /// Get and create subfolder like "2010-03-03", if selected in CSV export settings 
        /// </summary>
        /// <param name="exportParams">The export parameters.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="isFtpFriendly">if set to <c>true</c> [is FTP friendly].</param>
        /// <returns>The current date string(will be formated in thew same way like cultural setting.</returns>
        private string GetCurrentDateFolderString(IDatabaseExportParams exportParams, string groupName, bool isFtpFriendly)
        {
            var currentDateString = string.Empty;

            if (!exportParams.GroupByDate)
            {
                return string.Empty;
            }

            currentDateString = FilePathLogic.GetFileFormatedDateTimeString(DateTimeDisplayFormat.LongDate, false, false, false, isFtpFriendly);

            if (exportParams.OverwriteOlderFiles)
            {
                return currentDateString;
            }

            var targetPath = string.Empty;
            if (exportParams.CSVFileDirectory != FileDirectory.Internal)
            {
                targetPath = FilePathLogic.GetFullPathDirectory(exportParams.CSVFileDirectory, true, groupName, isFtpFriendly);
            }

            var lastNotEmptyDateString = GetLastNotEmptyDateString(targetPath, currentDateString);
            var tempFileName = GetUniqueFileName(lastNotEmptyDateString, currentDateString);

            if (CheckIsDirectoryEmpty(Path.Combine(targetPath, tempFileName)) >= 0)
            {
                return GetNextUniqueFileName(lastNotEmptyDateString, currentDateString);
            }

            return tempFileName;
        }

        /// <summary>
        /// Gets the highest number of the subfolders for the given date string
        /// </summary>
        /// <param name="path">The given path in which the subfolders should be searched.</param>
        /// <param name="dateString">The given date string.</param>
        /// <returns>The highest subfolder number, -1 if no subfolder was found.</returns>
        private int GetLastNotEmptyDateString(string path, string dateString)
        {
            //empty folder can't be order by datetime (no last edit date is possible), so get this information out from directory name itself.
            var directories = FileHelper.GetDirectories(path, dateString + "*");
            if (directories == null || directories.Length == 0)
            {
                return -1;
            }

            var allDirectoriesWithoutFilePath = directories.Select(t => t.Replace(path + Path.DirectorySeparatorChar, string.Empty));

            var lastHighestFilePathNumber = 0;
            foreach (var directory in allDirectoriesWithoutFilePath)
            {
                if (directory == dateString)
                {
                    continue;
                }

                var temp = GetHighestFilePathNumber(directory);
                if (temp > lastHighestFilePathNumber)
                {
                    lastHighestFilePathNumber = temp;
                }
            }

            return lastHighestFilePathNumber;
        }

        private int GetHighestFilePathNumber(string path)
        {
            var parts = path.Split(Underscore.ToCharArray());
            if (parts.Length != 2)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(parts[1]))
            {
                return 0;
            }

            var result = 0;
            try
            {
                result = int.Parse(parts[1]);
            }
            catch
            {
                Log.Info("DateTime string is not a number and therefore can't be converted to integer");
            }

            return result;
        }

        /// <summary>
        /// Gets a unique string which can be used as subfolder for group by date export.
        /// </summary>
        /// <param name="subFolderNumber">The sub folder number.</param>
        /// <param name="dateString">The date string.</param>
        /// <returns>The date string followed by the sub folder number</returns>
        private string GetUniqueFileName(int subFolderNumber, string dateString)
        {
            if (subFolderNumber <= 0)
            {
                return dateString;
            }

            return $"{dateString}(" + subFolderNumber;
        }

        /// <summary>
        /// Gets the next unique string which can be used as subfolder for group by date export.
        /// </summary>
        /// <param name="subFolderNumber">The highest sub folder number in use.</param>
        /// <param name="dateString">The date string.</param>
        /// <returns>The date string followed by the next sub folder number</returns>
        private string GetNextUniqueFileName(int subFolderNumber, string dateString)
        {
            if (subFolderNumber < 0)
            {
                return dateString;
            }

            return $"{dateString}(" + (subFolderNumber + 1);
        }

        /// <summary>
        /// Deletes the oldest files in the given path if it holds too many files.
        /// </summary>
        /// <param name="path">The path.</param>
        private void DeleteOlderFiles(string path)
        {
            if (CheckIsDirectoryEmpty(path) > 0)
            {
                IEnumerable<FileInfo> fileListInCorrectOrder = this.FileHelper.GetFiles(path).OrderBy(f => f.LastWriteTime);
                var filesToDelete = fileListInCorrectOrder.Take(MaxFilesInFolderCHMI);

                foreach (var file in filesToDelete)
                {
                    this.FileHelper.Delete(file.FullName);
                }
            }
        }

        /// <summary>
        /// Checks the is directory empty.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>-1 if directory not exists or holds less than 900 files, files count minus 900 otherwise</returns>
        private int CheckIsDirectoryEmpty(string path)
        {
            if (!this.FileHelper.DirectoryExists(path))
            {
                return -1;
            }

            var fileCount = this.FileHelper.GetFileCount(path);
            if (fileCount < 900)
            {
                return -1;
            }

            return fileCount - 900;
        }

        /// <summary>
        /// Reads the CSV file with options defined in EXD
        /// </summary>
        /// <param name="importParams">The parameters with path to CSV file</param>
        /// <returns><see cref="IList{IList<string>}"/> where each outer <see cref="IList{string}"/> is a line of the CSV file, each inner field <see cref="IList{string}"/> is a line entry</returns>
        private IList<IList<string>> ParseCsvFile(IDatabaseExportParams importParams)
        {
            var csvFile = Path.Combine(importParams.Path, importParams.FileName + ".csv");

            if (!File.Exists(csvFile))
            {
                var notificationText = string.Format(TextsCF.FileDoesNotExist, importParams.FileName + ".csv");
                this.ShowWarning(notificationText, TextsCF.Error, null, fileName: importParams.FileName);

                return null;
            }

            IList<IList<string>> csvData;
            try
            {
                csvData = ReadCsvWithCsvHelper(csvFile, importParams);
            }
            catch (Exception ex)
            {
                var notificationText = string.Format(TextsCF.ReadSpecificFileFailed, importParams.FileName);
                this.ShowWarning(notificationText, TextsCF.Error, ex, fileName: importParams.FileName);

                return null;
            }

            return CheckCsvContent(importParams, csvData) ? csvData : null;
        }


        private IList<IList<string>> ReadCsvWithCsvHelper(string csvFile, IDatabaseExportParams importParams)
        {
            var result = new List<IList<string>>();

            //workaround because of true has to be given in StreamReader constructor (otherwise, different smybols are shown)
            //works only correctly with UTF-8, workaround came from https://github.com/JoshClose/CsvHelper/issues/1698
            using var sr = new StreamReader(csvFile, true);

            var csvConfiguration = new CsvConfiguration(CultureInfo.CurrentCulture);
            var delimiter = importParams.DelimitedWithComma ? TextComma : TextSemicolon;
            csvConfiguration.Delimiter = delimiter.ToString();

            using var csv = new CsvReader(sr, csvConfiguration);

            //read first line (headers)
            csv.Read();
            csv.ReadHeader();
            var headerCheckValid = csv.HeaderRecord.Length == csv.HeaderRecord.Distinct().Count();
            var lengthHeaderFieldValid = csv.Parser.Count == importParams.SortedColumns.Count + 1;

            if (lengthHeaderFieldValid && headerCheckValid)
            {
                result.Add(csv.HeaderRecord);
                while (csv.Read())
                {
                    var resultLine = new List<string>();
                    for (var i = 0; i < csv.Parser.Count; i++)
                    {
                        resultLine.Add(csv[i]);
                    }

                    result.Add(resultLine);
                }
            }
            else
            {
                throw new InvalidOperationException(string.Format(TextsCF.ImportFromCsvFailedAtRow, 0));
            }

            return result;
        }

        /// <summary>
        /// Checks the CSV content for integrity.
        /// </summary>
        /// <param name="importParams">The import parameters classes.</param>
        /// <param name="csvData"><see cref="IList{IList<string>}"/> where each outer <see cref="IList{string}"/> is a line of the CSV file, each inner field <see cref="IList{string}"/> is a line entry</param>
        /// <returns><code>true</code> if CSV content is valid, <code>false</code> otherwise</returns>
        private bool CheckCsvContent(IDatabaseExportParams importParams, IList<IList<string>> csvData)
        {
            // CSV data contains no lines
            if (csvData.Count == 0)
            {
                return false;
            }

            if (!CheckAllCsvLinessHaveSameLength(csvData, out var invalidLine))
            {
                this.ShowWarning(
                    string.Format(TextsCF.ImportFromCsvFailedAtRow, invalidLine),
                    string.Format(TextsCF.ImportFromCsvFailed, importParams.TableName),
                    null,
                    fileName: string.Empty);

                return false;
            }

            return true;
        }

        private bool CheckAllCsvLinessHaveSameLength(IList<IList<string>> csvData, out int error)
        {
            var structureLength = csvData[0].Count;
            error = 0;
            for (var i = 1; i < csvData.Count; i++)
            {
                if (csvData[i].Count != structureLength)
                {
                    error = i;

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the table to the csv file.
        /// </summary>
        /// <param name="databaseData">The database data.</param>
        private void WriteTableToCsv(IDatabaseExportParams databaseData)
        {
            IController databaseController = null;
            IDatabaseManagerLegacy legacyDatabaseManager = null;


            try
            {
                databaseController = StorageCacheService.GetStorage(databaseData.DatabaseName);
                if (databaseController == null)
                {
                    return;
                }

                legacyDatabaseManager = StorageCacheService.GetDatabaseManagerLegacy(databaseData.DatabaseName);
                if (legacyDatabaseManager == null)
                {
                    return;
                }

                if (!databaseController.Query.Any(databaseData.TableName))
                {
                    return;
                }

                var sortedColumns = databaseData.SortedColumns?.ToArray();

                databaseData.SortedColumns ??= databaseController.Scheme.GetColumnNames(databaseData.TableName).ToList();

                legacyDatabaseManager.SelectWithoutDotNetLock((IDataReader dataReader) => WriteReaderToCsv(dataReader, databaseData), databaseData.TableName, null, sortedColumns);
            }
            catch (StorageReaderException storageReaderEx)
            {
                Log.Error("Read table from db failded! Error: " + storageReaderEx.Message, storageReaderEx);
            }
        }

        /// <summary>
        /// Writes the data of the reader to the csv file.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <param name="databaseData">The database data.</param>
        /// <returns>True if the file was written, false otherwise</returns>
        private bool WriteReaderToCsv(IDataReader dataReader, IDatabaseExportParams databaseData)
        {
            try
            {
                Encoding encoding;

                if (databaseData.EncodingCodePage != 0)
                {
                    encoding = Encoding.GetEncoding(databaseData.EncodingCodePage);
                }
                else
                {
                    encoding = Encoding.UTF8;
                }

                using var fileStream = FileHelper.CreateWriteThrough(databaseData.Path);

                using var sw = new StreamWriter(fileStream, encoding);

                var vm = new CsvConfiguration(CultureInfo.CurrentCulture);
                var delimiter = databaseData.DelimitedWithComma ? TextComma : TextSemicolon;
                vm.Delimiter = delimiter.ToString();
                vm.Encoding = encoding;

                using var csv = new CsvWriter(sw, vm);

                var length = databaseData.SortedColumns.Count;
                for (var i = 0; i < length; i++)
                {
                    csv.WriteField(databaseData.SortedColumns[i]);
                }

                csv.NextRecord();

                var cultureInfo = GetCultureInfo(databaseData.DelimitedWithComma);
                var dateTimeFormat = GetDateTimeLongTimeFormat(databaseData.ShowMilliseconds);


                while (dataReader.Read())
                {
                    for (var i = 0; i < length; i++)
                    {
                        var value = string.Empty;
                        var dbValue = dataReader.GetValue(i);

                        if (!DBNullValidation.IsNull(dbValue))
                        {
                            value = BuildFormatedValueString(dbValue, dateTimeFormat, cultureInfo);
                        }

                        csv.WriteField(value);
                    }

                    csv.NextRecord();
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                {
                    var errorMessage = String.Format("File '{0}' is write protected. Executing this operation requires additional access rights. Exception message: {1}", Path.GetFileName(databaseData.Path), ex.Message);
                    Log.Error(errorMessage);
                    MessageBoxService.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.AccessToFileIsDenied), Path.GetFileName(databaseData.Path)), MultiLanguageCFExtension.GetTranslation(TextsCF.Warning), true);
                    return false;
                }
            }
            catch (IOException ex)
            {
                var errorMessage = string.Format("The new file could not be created. Exception message: {0}", ex.Message);
                Log.Error(errorMessage);
                MessageBoxService.Show(GetErrorInformation(ex, databaseData.CSVFileDirectory), MultiLanguageCFExtension.GetTranslation(TextsCF.ErrorCaption), true);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the error codes for the system exception occours by exporting to USB.
        /// </summary>
        /// <param name="exception">The Ios exception.</param>
        /// <param name="fileDirectory">The file directy like CF, USB..</param>
        /// <returns>Error message as string.</returns>
        private string GetErrorInformation(IOException exception, FileDirectory fileDirectory)
        {
            if ((exception.HResult & 0x0000FFFF) == 0x70)
            {
                if (fileDirectory == FileDirectory.USBMemory)
                {
                    return MultiLanguageCFExtension.GetTranslation(TextsCF.NotEnoughSpaceOnUSBMemory);
                }

                if (fileDirectory == FileDirectory.SDCard)
                {
                    return MultiLanguageCFExtension.GetTranslation(TextsCF.NotEnoughSpaceOnSDCard);
                }
            }

            return MultiLanguageCFExtension.GetTranslation(TextsCF.WritingTableToFileFailed);
        }

        /// <summary>
        /// Gets the culture information.
        /// </summary>
        /// <param name="delimitedWithComma">The delimited with comma.</param>
        /// <returns>en-US if delimitedWithComma is true, de-DE otherwise</returns>
        private CultureInfo GetCultureInfo(bool delimitedWithComma)
        {
            if (delimitedWithComma)
            {
                return new CultureInfo("en-US");
            }

            return new CultureInfo("de-DE");
        }

        /// <summary>
        /// Gets the date time long time format.
        /// </summary>
        /// <param name="showMilliseconds">if set to <c>true</c> [show milliseconds].</param>
        /// <returns>The string of time format</returns>
        private string GetDateTimeLongTimeFormat(bool showMilliseconds)
        {
            var culture = DateTimeFormatInfo.CurrentInfo;
            var result = string.Format(@"{0} {1}", culture.ShortDatePattern, culture.LongTimePattern);
            if (showMilliseconds)
            {
                result += ".fff";
            }

            result = Regex.Replace(result, @"\s+", " "); //Replace For some Cultures whitespaces with NBSP (Character 160)

            return result;
        }

        /// <summary>
        /// Builds the formated value string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="dateTimeFormat">The date time long time format.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns>Returns a formated string because of specified culture.</returns>
        private string BuildFormatedValueString(object value, string dateTimeFormat, CultureInfo cultureInfo)
        {
            switch (value)
            {
                case System.DateTime dateTime:
                    return dateTime.ToString(dateTimeFormat);
                case decimal decimalValue:
                    return decimalValue.ToString("G", cultureInfo);
                case float floatValue:
                    return floatValue.ToString("G", cultureInfo);
                case double doubleValue:
                    return doubleValue.ToString("G", cultureInfo);
                default:
                    return value.ToString();
            }
        }

        private IStorageCacheService StorageCacheService => Core.Api.Service.ServiceContainerCF.GetService<IStorageCacheService>();

        private IMessageBoxServiceCF MessageBoxService => Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceCF>();

        private NotificationLogic Notification => notificationLogic ??= new NotificationLogic();


        #region ShowWarning

        /// <summary>
        /// Shows the warning.
        /// </summary>
        /// <param name="messageText">The message text.</param>
        /// <param name="titleText">The title text.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="fileName">Name of the file.</param>
        private void ShowWarning(string messageText, string titleText, Exception exception, string fileName)
        {
            var logMessage = string.Format("WARNING::{0}::{1}", messageText, fileName);
            var translatedMessageText = MultiLanguageCFExtension.GetTranslation(messageText);

            if (exception != null)
            {
                Log.Debug(logMessage, exception);
                translatedMessageText += "\r\n" + exception.Message;
            }
            else
            {
                Log.Debug(logMessage);
            }

            MessageBoxService.Show(translatedMessageText, MultiLanguageCFExtension.GetTranslation(titleText), true);
        }

        #endregion

        #region IDatabaseImportExportService members

        /// <inheritdoc ref="IDatabaseImportExportService.Export(string , string , FileDirectory, string , string , string, bool, bool, bool,IEnumerable<string>, bool, bool)"/>
        void IDatabaseImportExportService.Export(string databaseName,
                                string tableName,
                                FileDirectory csvFileDirectory,
                                string groupName,
                                string fileName,
                                string path,
                                bool overwrite,
                                bool delimitedWithComma,
                                bool showMilliseconds,
                                IEnumerable<string> sortedColumns,
                                bool overWriteOlderFiles,
                                bool groupByDate,
                                Action onFinishedAction)
        {
            ((IDatabaseImportExportService)this).Export(databaseName, tableName, csvFileDirectory, groupName, fileName, path, overwrite, delimitedWithComma, showMilliseconds, sortedColumns, overWriteOlderFiles, groupByDate,
                EncodingConstants.DefaultEncodingCodePage, onFinishedAction);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.Export(string, string, FileDirectory, string, string, string, bool, bool, bool, IEnumerable<string>, bool, bool, int, Action)"/>
        void IDatabaseImportExportService.Export(string databaseName,
                                string tableName,
                                FileDirectory csvFileDirectory,
                                string groupName,
                                string fileName,
                                string path,
                                bool overwrite,
                                bool delimitedWithComma,
                                bool showMilliseconds,
                                IEnumerable<string> sortedColumns,
                                bool overWriteOlderFiles,
                                bool groupByDate,
                                int encodingCodePage,
                                Action onFinishedAction)
        {
            this.ExportToFile(
                databaseName,
                tableName,
                csvFileDirectory,
                groupName,
                fileName,
                path,
                overwrite,
                delimitedWithComma,
                showMilliseconds,
                sortedColumns?.ToList(),
                overWriteOlderFiles,
                groupByDate,
                encodingCodePage,
                onFinishedAction);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.Export(string , string , FileDirectory, string , string , string, bool, bool, bool, bool, bool)"/>
        void IDatabaseImportExportService.Export(string databaseName,
                                string tableName,
                                FileDirectory csvFileDirectory,
                                string groupName,
                                string fileName,
                                string path,
                                bool overwrite,
                                bool delimitedWithComma,
                                bool showMilliseconds,
                                bool overWriteOlderFiles,
                                bool groupByDate,
                                Action onFinishedAction)
        {
            this.ExportToFile(
                databaseName,
                tableName,
                csvFileDirectory,
                groupName,
                fileName,
                path,
                overwrite,
                delimitedWithComma,
                showMilliseconds,
                null,
                overWriteOlderFiles,
                groupByDate,
                EncodingConstants.DefaultEncodingCodePage,
                onFinishedAction);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.Export(string , string , FileDirectory, string , string , string, bool, bool, bool, bool, bool, int, Action)"/>
        void IDatabaseImportExportService.Export(string databaseName,
                                string tableName,
                                FileDirectory csvFileDirectory,
                                string groupName,
                                string fileName,
                                string path,
                                bool overwrite,
                                bool delimitedWithComma,
                                bool showMilliseconds,
                                bool overWriteOlderFiles,
                                bool groupByDate,
                                int encodingCodePage,
                                Action onFinishedAction)
        {
            this.ExportToFile(
                databaseName,
                tableName,
                csvFileDirectory,
                groupName,
                fileName,
                path,
                overwrite,
                delimitedWithComma,
                showMilliseconds,
                null,
                overWriteOlderFiles,
                groupByDate,
                encodingCodePage,
                onFinishedAction);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.Export(string , string , FileDirectory, string , string , string, bool, bool, bool)"/>
        void IDatabaseImportExportService.Export(string databaseName,
                                string tableName,
                                FileDirectory csvFileDirectory,
                                string groupName,
                                string fileName,
                                string path,
                                bool overwrite,
                                bool delimitedWithComma,
                                bool showMilliseconds)
        {
            this.ExportToFile(
                databaseName,
                tableName,
                csvFileDirectory,
                groupName,
                fileName,
                path,
                overwrite,
                delimitedWithComma,
                showMilliseconds,
                null,
                false,
                false,
                EncodingConstants.DefaultEncodingCodePage,
                null);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.CheckAndSetImportPath(IDatabaseExportParams)"/>
        IDatabaseExportParams IDatabaseImportExportService.CheckAndSetImportPath(IDatabaseExportParams exportParams)
        {
            return this.CheckAndSetImportPath(exportParams);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.ParseCsvFile(IDatabaseExportParams)"/>
        IList<IList<string>> IDatabaseImportExportService.ParseCsvFile(IDatabaseExportParams importParams)
        {
            return this.ParseCsvFile(importParams);
        }

        /// <inheritdoc ref="IDatabaseImportExportService.PrepareAlarmDatabaseForExport"/>
        void IDatabaseImportExportService.PrepareAlarmDatabaseForExport()
        {
            WriteAlarmsToDatabase();
        }
        #endregion
    }
}
