namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Storage.Common;

    /// <summary>
    /// This interface defines the protocol for a
    /// data logging (DL) item.
    /// </summary>
    public interface IDataLogger : INotifyPropertyChanged, IProtectableItem, IPublic, IProjectGuid
    {
        #region Properties

        /// <summary>
        /// Gets or sets the log trigger.
        /// </summary>
        LogTriggerType LogTrigger { get; set; }

        /// <summary>
        /// Gets or sets the log interval.
        /// </summary>
        TimeSpan LogInterval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [log changes only].
        /// </summary>
        /// <value><c>true</c> if [log changes only]; otherwise, <c>false</c>.</value>
        bool LogChangesOnly { get; set; }

        /// <summary>
        /// For internal use only!
        /// </summary>
        /// <value>The GUID.</value>
        Guid Guid { get; set; }

        /// <summary>
        /// Gets or sets the name of the DataLogger.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the database table name.
        /// </summary>
        /// <value>The database table name.</value>
        string DatabaseTableName { get; }

        /// <summary>
        /// Gets or sets the name of the DataItem used to trigger logging.
        /// </summary>
        string TriggerObject { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Gets or sets the schema version.
        /// </summary>
        long SchemaVersion { get; set; }

        /// <summary>
        /// Column types used to build the logger's storage table.
        /// </summary>
        IEnumerable<IStorageColumnType> StorageColumnTypes { get; }

        /// <summary>
        /// Gets a collection of the LogItem objects contained by this DataLogger.
        /// </summary>
        BindingList<ILogItem> LogItems{get;}

        /// <summary>
        /// Gets or sets the maximum number of log items.
        /// </summary>
        int MaxNumberOfLogItems { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the log data.
        /// </summary>
        /// <param name="logItems">The log items.</param>
        /// <param name="logFilter">The log filter.</param>
        /// <returns>A dictionary of log items by log index with a list of log data items.s</returns>
        IDictionary<ILogItem, IList<ILogData>> GetLogData(IEnumerable<ILogItem> logItems, ILogFilter logFilter);

        /// <summary>
        /// GetLogDataBeforeTime
        /// </summary>
        /// <param name="logItems">The log items.</param>
        /// <param name="time">The time.</param>
        /// <param name="numberOfItems">The number of items.</param>
        IDictionary<ILogItem, IList<ILogData>> GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime time, int numberOfItems);

        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops this instance.
        /// </summary>
        void Stop();

        #endregion

        #region Events

        /// <summary>
        /// Occurs when log values updated.
        /// </summary>
        event EventHandler LogValuesUpdated;

        /// <summary>
        /// Raised when the logged data has been cleared.
        /// </summary>
        event EventHandler Cleared;

        #endregion

        /// <summary>
        /// Expression applied to TriggerObject before it decides whether to log.
        /// </summary>
        IExpressionName TriggerExpressionName { get;set;}
    }
}
