using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Names the import/export dialogs and templates use.
    /// </summary>
    public static class ApplicationConst
    {
        /// <summary>
        /// The all-files entry appended to a file dialog filter whose trailing separator was trimmed.
        /// </summary>
        public static string FilterAllFiles => "|" + FileDialogFilters.AllFiles.Value;

        /// <summary>
        /// The name the import template's column mapping is stored under: the template's ColumnMapping.
        /// </summary>
        public const string XmlTagColumnMapping = "ColumnMapping";
    }
}
