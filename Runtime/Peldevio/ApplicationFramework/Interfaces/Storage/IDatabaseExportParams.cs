using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// What a CSV export or import of a database table takes: the table, the file and how the
    /// file is written.
    /// </summary>
    public interface IDatabaseExportParams
    {
        string DatabaseName { get; set; }

        string TableName { get; set; }

        FileDirectory CSVFileDirectory { get; set; }

        string GroupName { get; set; }

        string FileName { get; set; }

        string Path { get; set; }

        bool Overwrite { get; set; }

        bool DelimitedWithComma { get; set; }

        bool ShowMilliseconds { get; set; }

        IList<string> SortedColumns { get; set; }

        bool OverwriteOlderFiles { get; set; }

        bool GroupByDate { get; set; }

        int EncodingCodePage { get; set; }
    }
}
