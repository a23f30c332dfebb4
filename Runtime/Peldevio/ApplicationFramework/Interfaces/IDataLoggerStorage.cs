namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Interface that can by implemented to handle the storing and retrievel of datalogs.
    /// </summary>
    public interface IDataLoggerStorage
    {
        /// <summary>
        /// Stores logEntry.  This method has been created for performance instead of calling Save one by one.
        /// </summary>
        void SaveLogEntryAsync(ILogEntry logEntry);
        
        /// <summary>
        /// Save multiple logEntries.
        /// </summary>
        /// <param name="callback">Called when logging completed.</param>
        void SaveLogEntriesAsync(ILogEntry[] logEntries, Action callback = null);

        /// <summary>
        /// This method will try to update the logEntry with the correct Id.  The Id is needed to create correct
        /// datalog entries.
        /// </summary>
        void SetLogEntryId(ILogEntry[] logEntries);

        /// <summary>
        /// Gets the number of LogEntries.
        /// </summary>
        long LogEntryCount { get; }

        /// <summary>
        /// Returns whether the storage enabled the FlushInterval settings.
        /// </summary>
        bool UseFlushInterval { get; }

        /// <summary>
        /// Time of the most recent stored sample.
        /// </summary>
        DateTime TimeOnLastStoredSample();

        /// <summary>
        /// GetLogData returns a list of samples for each requested log item.
        /// </summary>
        IDictionary<ILogItem, IList<ILogData>> GetLogData(IEnumerable<ILogItem> logItems, ILogFilter logFilter);
        /// <summary>
        /// Returns at most numberOfItems samples from before beforeTime, for each item.
        /// </summary>
        IDictionary<ILogItem, IList<ILogData>> GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime beforeTime, int numberOfItems);
        /// <summary>
        /// Removes the table if its layout no longer matches the entry; true if it was removed.
        /// </summary>
        bool DropInvalidLoggerTable(ILogEntry logEntry);
        /// <summary>
        /// The overloads look up the table either from an entry or from its name.
        /// </summary>
        bool TableExist(ILogEntry logEntry);
        bool TableExist(string databaseTableName);
        /// <summary>
        /// Creates the table if it is missing; true if the table exists afterwards.
        /// </summary>
        bool EnsureTableExists(ILogEntry storableItem);
        /// <summary>
        /// Deletes all rows from the table.
        /// </summary>
        void ClearTable();

        /// <summary>
        /// Time the panel lost power, as recorded by the storage.
        /// </summary>
        DateTime ReadPowerOffTime();
        /// <summary>
        /// Entry that marks the power-off time in the log.
        /// </summary>
        ILogEntry GetPowerOffLogEntry(DateTime powerOff);
        /// <summary>
        /// Column names of the entry's table.
        /// </summary>
        IEnumerable<string> GetColumnNames(ILogEntry storableItem);
    }
}
