/*
 * Holds the options for exporting a database table to a CSV file, behind IDatabaseExportParams. It
 * has no logic, defaults or validation, so each property keeps its type's default until a caller
 * sets it.
 */
using System.Collections.Generic;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseExportParams : IDatabaseExportParams
    {
        public string DatabaseName { get; set; }
        public string TableName { get; set; }
        public FileDirectory CSVFileDirectory { get; set; }
        public string GroupName { get; set; }
        public string FileName { get; set; }
        public string Path { get; set; }
        public bool Overwrite { get; set; }
        public bool DelimitedWithComma { get; set; }
        public bool ShowMilliseconds { get; set; }
        /// <summary>
        /// This stays null unless it is assigned.
        /// </summary>
        public IList<string> SortedColumns { get; set; }
        public bool OverwriteOlderFiles { get; set; }
        public bool GroupByDate { get; set; }
        public int EncodingCodePage { get; set; }
    }
}
