namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// ColumnWidth is a double.
    /// </summary>
    public interface IColumnInfo
    {
        /// <summary>
        /// Name to identify a column
        /// </summary>
        string MappingName { get; set; }

        /// <summary>
        /// Header name to use in AlarmViewer
        /// </summary>
        string HeaderName { get; set; }

        /// <summary>
        /// Width to use in AlarmViewer
        /// Specified as a double
        /// </summary>
        double ColumnWidth { get; set; }
    }
}
