using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// EXTERNAL ACCESS IMPLEMENTED BY
    /// TrendDataServiceCF
    /// </summary>
    public interface ITrendDataServiceCF
    {
        /// <summary>
        /// Raised when a data logger is cleared. The arguments are DataLoggerEventArgs.
        /// </summary>
        event EventHandler<DataLoggerEventArgs> DataLoggerCleared;

        /// <summary>
        /// returns all data loggers with the given names
        /// </summary>
        /// <param name="dataSourceNames"></param>
        /// <returns></returns>
        IEnumerable<IDataLogger> GetDataLoggersByDataSourceNames(IEnumerable<string> dataSourceNames);
        /// <summary>
        /// Returns logged data per IValue between startTime and stopTime. maxNumberOfValues limits
        /// how many values come back.
        /// </summary>
        IDictionary<IValue, IList<ILogData>> GetCurveData(string trendName, IEnumerable<string> dataSourceNames, DateTime startTime, DateTime stopTime, int updateInterval, int maxNumberOfValues, bool historyMode);

        /// <summary>
        /// Fits the trend viewer's caches to a new time range or trend width (one sample for each point of the width).
        /// </summary>
        void UpdateCacheForTrendViewers(TimeSpan period, string trendViewerName, int historyInterval);
    }
}
