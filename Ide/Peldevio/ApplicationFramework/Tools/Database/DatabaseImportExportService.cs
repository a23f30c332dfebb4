using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.FileLogic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    /// <summary>
    /// Defines Import Export Service.
    /// </summary>
    public class DatabaseImportExportService : DatabaseImportExportServiceCF
    {
        private const string databaseExportPathFile = "DatabaseExportCsvPath.txt";
        private FilePathLogic filePathLogic;

        /// <summary>
        /// Resolved on each access from the startup path, so it follows the application's data
        /// folder.
        /// </summary>
        private static string DataPath
        {
            get
            {
                return Path.Combine(PeldevioApplication.StartupPath, StringResources.DataDirectory);
            }
        }

        private static string filePath
        {
            get
            {
               // The last chosen export folder is stored as the first line of this text file.
               return Path.Combine(DataPath, databaseExportPathFile);
            }
        }

        private FilePathLogic FilePathLogic
        {
            get
            {
                if(filePathLogic == null)
                {
                    filePathLogic = new FilePathLogic();
                }
                return filePathLogic;
            }
        }

        private static bool CheckPathIsEmpty(IDatabaseExportParams parameters)
        {
            // An empty path only counts as missing when the directory mode is Absolute; other
            // modes can build their own path.
            return parameters.CSVFileDirectory == FileDirectory.AbsolutePath && string.IsNullOrEmpty(parameters.Path);
        }

        private delegate IDatabaseExportParams VerifyDataDelegate(IDatabaseExportParams parameters, bool _import);

        /// <summary>
        /// Checks The Values From UI and Sets, Overwrites it with Default Values if that is not Valid.
        /// </summary>
        /// <param name="parameters">The Parameters.</param>
        /// <param name="import">If import, didn't use asynchronous</param>
        /// <returns>Persistable With Valid Values.</returns>
        private IDatabaseExportParams VerifyData(IDatabaseExportParams parameters, bool import)
        {
            // Called off the UI thread, the call is handed to the UI thread, which updates the same
            // parameters object that is then returned.
            if(PeldevioApplication.InvokeRequired)
            {
                VerifyDataDelegate asyncCheckData = VerifyData;
                var iAsyncResult = PeldevioApplication.InvokeSynchronized(asyncCheckData, parameters, import);
                return parameters;
            }

            bool isGroupFolder = false;
            // The group subfolder is worked out first because the export path check needs both the
            // folder and the flag.
            var groupFolder = SetSubfolder(parameters, out isGroupFolder, false);

            if(!import)
            {
                string extensions = FileDialogFilters.CSVFiles.Value;
                // For export, the target path is checked and corrected against CSV extensions, the
                // dialog title and the overwrite flag before anything is written.
                parameters.Path = FilePathLogic.CheckAndCorrectTargetPath(parameters.FileName, parameters.CSVFileDirectory, parameters.Path, groupFolder, "csv", extensions, isGroupFolder, parameters.Overwrite, false);
            }
            else
            {
                string fileName = parameters.FileName;
                var extensions = FileDialogFilters.CSVFiles.Value;
                // For import, the source path lookup may change the file name; it is copied back
                // only when a non-empty name comes out.
                parameters.Path = FilePathLogic.CheckAndCorrectSourcePath(out fileName, parameters.CSVFileDirectory, parameters.Path, extensions);
                if(!string.IsNullOrEmpty(fileName))
                {
                    parameters.FileName = fileName;
                }
            }
            return parameters;
        }

        /// <summary>
        /// This method is called to synchronously perform a database export.
        /// </summary>
        /// <param name="databaseData">The export parameters.</param>
        protected override void Export(IDatabaseExportParams databaseData)
        {
            IDatabaseExportParams csvExport = new DatabaseExportParams
            {
                DatabaseName = databaseData.DatabaseName,
                TableName = databaseData.TableName,
                CSVFileDirectory = databaseData.CSVFileDirectory,
                GroupName = databaseData.GroupName,
                FileName = databaseData.FileName,
                Path = databaseData.Path,
                Overwrite = databaseData.Overwrite,
                DelimitedWithComma = databaseData.DelimitedWithComma,
                ShowMilliseconds = databaseData.ShowMilliseconds,
                SortedColumns = databaseData.SortedColumns,
                OverwriteOlderFiles = false,
                GroupByDate = false,
                EncodingCodePage = databaseData.EncodingCodePage
            };

            // Runs asynchronously on the application's invoker so Export returns at once; checking
            // happens in DatabaseExport.
            PeldevioApplication.InvokeAsynchronous(new DatabaseAsynchronousDelegate(DatabaseExport), csvExport);
        }

        private delegate void DatabaseAsynchronousDelegate(IDatabaseExportParams databaseData);

        private void DatabaseExport(IDatabaseExportParams databaseData)
        {
            IDatabaseExportParams parameters = VerifyData(databaseData, false);

            // Stops with no export when the path could not be settled, for example when the folder
            // dialog was cancelled.
            if(CheckPathIsEmpty(parameters) || string.IsNullOrEmpty(parameters.Path))
            {
                return;
            }

            // The CSV write goes to the thread pool so a large table does not block the caller.
            ThreadPool.QueueUserWorkItem(DatabaseExportToCSV, parameters);
        }
        /// <summary>
        /// Checks The Values From UI and Sets, Overwrites it with Default Values If It Is Not Valid.
        /// </summary>
        /// <param name="databaseData">The Database Data.</param>
        /// <returns>Persistable With Valid Values.</returns>
        protected override IDatabaseExportParams CheckAndSetImportPath(IDatabaseExportParams databaseData)
        {
            IDatabaseExportParams parameters = VerifyData(databaseData, true);

            // Null tells the caller that import should not go ahead.
            if(CheckPathIsEmpty(parameters) || string.IsNullOrEmpty(parameters.Path))
            {
                return null;
            }
            return parameters;
        }

        /// <summary>
        /// Gets the last path from the file.
        /// </summary>
        /// <param name="defaultPath">The default path.</param>
        /// <returns>Value from the file.</returns>
        private static string GetPathFromFile(string defaultPath)
        {
            // A path saved earlier takes priority; the folder dialog opens only when no saved file
            // exists.
            if(File.Exists(filePath))
            {
                try
                {
                    using(StreamReader reader = File.OpenText(filePath))
                    {
                        // If the file is empty, ReadLine returns null and that null is returned as
                        // the path.
                        defaultPath = reader.ReadLine();

                        reader.Close();
                    }
                }
                catch(Exception)
                {
                    // Ignore the exception when something happen in the loading and just return the default path.
                }

                // A read failure still returns the incoming default path.
                return defaultPath;
            }
            else
            {
                // Browser for the path of the folder.
                string newPath = BrowseDatabaseExportPath();
                if(!string.IsNullOrEmpty(newPath))
                {
                    // Save the last update for further usage.
                    SetPathIntoFile(newPath);
                    return newPath;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Pops up a dialog to browse a specific folder. Run at user UI thread and return the selected path.
        /// </summary>
        /// <returns>Selected path. Empty if the cancel button is clicked.</returns>
        private static string BrowseDatabaseExportPath()
        {
            var fbd = new System.Windows.Forms.FolderBrowserDialog();

            // Starting at My Computer lets the user pick any drive.
            fbd.RootFolder = Environment.SpecialFolder.MyComputer;

            if(fbd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return string.Empty;
            }

            // A selected path that no longer exists is treated like a cancel.
            if(!Directory.Exists(fbd.SelectedPath))
            {
                return string.Empty;
            }

            // Exports go into an application-named subfolder under the chosen folder, not into the
            // folder itself.
            return Path.Combine(fbd.SelectedPath, StringResources.AppDataName);
        }

        /// <summary>
        /// Sets the path in the file.
        /// </summary>
        /// <param name="path">The path to set.</param>
        private static void SetPathIntoFile(string path)
        {
            try
            {
                // The data directory may not exist yet on first use, so it is created before the
                // file is written.
                if(!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }

                using(StreamWriter writer = File.CreateText(filePath))
                {
                    writer.WriteLine(path);
                    writer.Close();
                }
            }
            catch(Exception)
            {
                // Ignore the exception here.
            }
        }

        /// <summary>
        /// Looked up from the service container on each access, with no caching.
        /// </summary>
        private static IMessageBoxService MessageBoxService
        {
            get
            {
                return ServiceContainerCF.GetService<IMessageBoxService>();
            }
        }
    }
}
