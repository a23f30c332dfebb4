using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A logger that also keeps an in-memory cache, for trends to read without querying the
    /// database.
    /// </summary>
    public interface ITrendDataLogger : IDataLogger, IDatabaseListItemCollection
    {
        #region

        /// <summary>
        /// Gets or sets the width of the trend.
        /// 
        /// Defines the number of samples to show in the chart.
        /// </summary>
        /// <value>The width of the trend.</value>
        int TrendWidth
        {
            // Sample count shown in the chart.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time range.
        /// </summary>
        /// <value>The time range.</value>
        TimeSpan TimeRange
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a flag indicating whether the logger has cached data in its buffer.
        /// </summary>
        bool HasCachedData
        {
            // True when the buffer holds samples, whether or not they have been stored.
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to store history.
        /// </summary>
        bool StoreHistory
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in history mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in history mode; otherwise, <c>false</c>.
        /// </value>
        bool IsInHistoryMode
        {
            // In history mode the cache shows stored data for a time window.
            get;
            set;
        }

        /// <summary>
        /// Gets a flag indicating whether the cache is updated from the database
        /// </summary>
        bool CacheIsUpdatedFromDatabase
        {
            get;
        }

        /// <summary>
        /// Updates the log data cache.
        /// </summary>
        /// <param name="logItems">The log items.</param>
        /// <param name="startTime">The start time.</param>
        /// <param name="endTime">The end time.</param>
        void UpdateLogDataCache(ILogItem[] logItems, DateTime startTime, DateTime endTime);


        /// <summary>
        /// Pass false to skip the database read when it is known to be empty.
        /// </summary>
        void UpdateLogDataCache(bool thereAreSamplesInDatabase);

        /// <summary>
        /// Updates the log data cache.
        /// </summary>
        void UpdateLogDataCache();

        /// <summary>
        /// getCopy returns a separate list, so the caller does not share the cache.
        /// </summary>
        List<ILogData> GetCachedLogData(ILogItem logItem, bool getCopy);

        /// <summary>
        /// Returns false when the log has no sample; logData is then not usable.
        /// </summary>
        bool GetLastLogItem(ILogItem requestedLog, out ILogData logData);

        /// <summary>
        /// Raised after the cache has been loaded from the database.
        /// </summary>
        event EventHandler OnLogDataCacheFilledFromDatabase;
        #endregion
        #region LoggerLight interface
        /// <summary>
        /// Looks up one sample of a log by time, as ITrendCF.GetLogItemAtTime does per curve.
        /// </summary>
        ILogData GetLogItemAtTime(ILogItem requestedLog, DateTime time);
        #endregion

        ITrendLegendSettings TrendLegendSettings { get; }
    }
}
