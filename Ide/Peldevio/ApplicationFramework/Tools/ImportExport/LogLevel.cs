namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Export, import log level.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Error message level.
        /// </summary>
        Error,

        /// <summary>
        /// Warning message level.
        /// </summary>
        Warning,
        
        /// <summary>
        /// Information message level.
        /// </summary>
        Information
    }
}
