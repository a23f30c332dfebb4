using System.Collections.Generic;
using TransferGUI.Models;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.Interfaces
{
    /// <summary>
    /// Writes the log of a panel's transfer to a file.
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Writes <paramref name="logItems"/> to a new log file and returns its path.
        /// </summary>
        string SaveToFile(IEnumerable<LogItem> logItems, string ipAddress, string targetType, TransferType transferType);
    }
}
