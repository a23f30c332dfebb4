namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    /// <summary>
    /// Separator of the fields of a line of the column settings file (*ColumnSetting.csv).
    /// </summary>
    internal static class Text
    {
        public const string UserGroupCsvDelimiter = ";";
    }
}
