using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    /// <summary>
    /// Defines operation for logging messages from import operation.
    /// </summary>
    public interface IImportLogger
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void LogMessage(string message);

        /// <summary>
        /// Logs an information level message.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void LogInformation(string message);

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="message">Warning message.</param>
        void LogWarning(string message);

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="message">Error message.</param>
        void LogError(string message);

        /// <summary>
        /// Log string list
        /// </summary>
        IList<string> LogList { get; }
    }
}
