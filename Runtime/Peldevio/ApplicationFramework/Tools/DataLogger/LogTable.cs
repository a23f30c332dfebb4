namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Column names of a data logger's table.
    /// </summary>
    public static class LogTable
    {
        /// <summary>
        /// The time of a log entry.
        /// </summary>
        public const string ColumnDateTime = "TimeStamp";
    }
}
