using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// A log entry. Implements <see cref="IStorableItem"/> directly and
    /// <see cref="ILogEntry"/> through explicit implementations.
    /// </summary>
    public class LogEntry : ILogEntry, IStorableItem
    {
        public LogEntry(string logName)
        {
            // Starts with an empty list, so a new entry never has a null LogData.
            LogData = new List<ILogValue>();
            _logName = logName;
        }

        // Storage
        [StoragePersist(true, true)]
        protected virtual long Id { get; set; }

        /// <summary>
        /// The descending index matches reading the newest entries first. The column is the
        /// logger's TimeStamp (<see cref="LogTable.ColumnDateTime"/>), which its queries name.
        /// </summary>
        [StoragePersist(Indexed = IndexDirection.Descending)]
        protected virtual DateTime TimeStamp { get; set; }

        /// <summary>
        /// Being a collection, this property is left out of the reserved column names.
        /// </summary>
        [StorageCollectionPersist]
        protected virtual IList<ILogValue> LogData { get; set; }

        private readonly string _logName;

        /// <summary>
        /// The table comes from the log name, so entries with different log names go to different
        /// tables.
        /// </summary>
        public string TableName => _logName;

        /// <summary>
        /// This boxes the current Id, so a later change to Id is not reflected in an earlier-read
        /// value.
        /// </summary>
        public object PrimaryKey => Id;

        // --- ILogEntry explicit implementation ---
        long ILogEntry.Id
        {
            get => Id;
            set => Id = value;
        }

        DateTime ILogEntry.Time
        {
            get => TimeStamp;
            set => TimeStamp = value;
        }

        IList<ILogValue> ILogEntry.LogData
        {
            get => LogData;
            set => LogData = value;
        }
    }
}
