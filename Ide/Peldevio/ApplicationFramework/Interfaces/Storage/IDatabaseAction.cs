namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// The settings of a database import/export action as its configuration dialog edits them
    /// (the dialog's DataContext); the action editors copy them from and to the action parameters.
    /// </summary>
    public interface IDatabaseAction
    {
        string DatabaseName { get; set; }
        string TableName { get; set; }
        string FileName { get; set; }
        FileDirectory Directory { get; set; }
        string CsvPath { get; set; }
        bool OverWrite { get; set; }
        bool DelimitedWithComma { get; set; }
        bool ShowMilliseconds { get; set; }
        bool OverwriteOlderFiles { get; set; }
        bool GroupByDate { get; set; }
        int EncodingCodePage { get; set; }
    }
}
