using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Exports database tables to CSV files and reads CSV files for import. Overloads without an
    /// encoding use the default code page; onFinishedAction runs when the export is done.
    /// </summary>
    public interface IDatabaseImportExportService
    {
        void Export(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds);

        void Export(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds, bool overWriteOlderFiles, bool groupByDate, Action onFinishedAction);

        void Export(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds, bool overWriteOlderFiles, bool groupByDate, int encodingCodePage, Action onFinishedAction);

        void Export(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds, IEnumerable<string> sortedColumns, bool overWriteOlderFiles, bool groupByDate, Action onFinishedAction);

        void Export(string databaseName, string tableName, FileDirectory csvFileDirectory, string groupName, string fileName, string path, bool overwrite, bool delimitedWithComma, bool showMilliseconds, IEnumerable<string> sortedColumns, bool overWriteOlderFiles, bool groupByDate, int encodingCodePage, Action onFinishedAction = null);

        /// <summary>
        /// Checks the import file of the parameters and returns them with the path set.
        /// </summary>
        IDatabaseExportParams CheckAndSetImportPath(IDatabaseExportParams exportParams);

        /// <summary>
        /// The rows of the CSV file, each a list of its fields.
        /// </summary>
        IList<IList<string>> ParseCsvFile(IDatabaseExportParams importParams);

        /// <summary>
        /// Writes the alarms held in memory to the database before it is exported.
        /// </summary>
        void PrepareAlarmDatabaseForExport();
    }
}
