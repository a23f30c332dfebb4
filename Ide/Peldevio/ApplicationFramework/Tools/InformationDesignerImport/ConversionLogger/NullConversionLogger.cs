using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    /// <summary>
    /// Null logger implementation that does nothing.
    /// </summary>
    internal class NullConversionLogger : IConversionLogger
    {
        /// <summary>
        /// Gets the number of informations.
        /// </summary>
        public int NumberOfInfos => 0;

        /// <summary>
        /// Gets the number of warnings.
        /// </summary>
        public int NumberOfWarnings => 0;

        /// <summary>
        /// Gets the number of errors.
        /// </summary>
        public int NumberOfErrors => 0;
        /// <summary>
        /// Gets the log list of log entries.
        /// </summary>
        public IList<LogEntry> LogList => new List<LogEntry>();

        /// <summary>
        /// Logs the error.
        /// </summary>
        public void LogError(string error)
        {
        }

        /// <summary>
        /// Logs the information.
        /// </summary>
        public void LogInformation(string information)
        {
        }

        /// <summary>
        /// Logs the warning.
        /// </summary>
        public void LogWarning(string warning)
        {
        }
    }
}
