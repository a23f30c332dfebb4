namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    /// <summary>
    /// The database viewer's column settings file: its path (under the start-up folder) and the
    /// separator of the fields of a line.
    /// </summary>
    internal static class Text
    {
        public const string UserGroupCsvDelimiter = ";";

        public const string DatabaseViewerColumnSettingFilePath = "{0}/DatabaseViewerColumnSetting.csv";
    }
}
