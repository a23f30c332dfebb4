namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// The scheduler's import and export: the file extensions offered and the import options' keys.
    /// The spreadsheet extensions are the ones the Excel modules read and write; no code shows the
    /// scheduler job file's extension, the option keys or the transaction's name, so those stand as
    /// the members are named.
    /// </summary>
    internal static class Constants
    {
        public const string DesignerImportTransactionName = nameof(DesignerImportTransactionName);

        internal static class FileExtensions
        {
            public const string XML_SchedulerJobs = nameof(XML_SchedulerJobs);
            public const string XLS = ".xls";
            public const string XLT = ".xlt";
            public const string XLSX = ".xlsx";
            public const string XLSM = ".xlsm";
            public const string XLTX = ".xltx";
            public const string XLTM = ".xltm";
        }

        internal static class ImportExportOptionsKeys
        {
            public const string Name = nameof(Name);
            public const string ModifiedName = nameof(ModifiedName);
        }

        /// <summary>
        /// The highest serial (COM) port number a system requirement may name, the bound the
        /// system requirement dialog checks serial port numbers against (1 to 256).
        /// </summary>
        public const int MaxNumberOfPorts = 256;
    }
}
