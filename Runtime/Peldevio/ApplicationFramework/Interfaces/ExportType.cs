namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Specifies which rows are exported.
    /// </summary>
    /// <seealso cref="IDatabaseExportService"/>
    public enum ExportType
    {
        /// <summary>
        /// Allows all rows of the table to be exported.
        /// </summary>
        All,

        /// <summary>
        /// Allows the latest hour of the available data to be exported.
        /// </summary>
        LatestHours,

        /// <summary>
        /// Allows the latest x rows of data in the table to be exported.
        /// </summary>
        LatestSamples,

        /// <summary>
        /// Allows you to select the columns to export in a file dialog.
        /// </summary>
        UserSelect
    }
}
