using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Controls.DatabaseImportExport
{
    /// <summary>
    /// The DataContext of the database import/export action dialogs: the settings the user edits.
    /// </summary>
    public class DatabaseActionSettings : IDatabaseAction
    {
        public string DatabaseName { get; set; }
        public string TableName { get; set; }
        public string FileName { get; set; }
        public FileDirectory Directory { get; set; }
        public string CsvPath { get; set; }
        public bool OverWrite { get; set; }
        public bool DelimitedWithComma { get; set; }
        public bool ShowMilliseconds { get; set; }
        public bool OverwriteOlderFiles { get; set; }
        public bool GroupByDate { get; set; }
        public int EncodingCodePage { get; set; }
    }
}
