namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides methods for managing a set of <see cref="ICurveDataCache"/> objects.
    /// </summary>
    public interface ICurveDataCacheManager
    {
        /// <summary>
        /// Gets a value indicating whether there are any caches managed by this instance.
        /// </summary>
        bool HasAnyCaches { get; }

        /// <summary>
        /// Gets the data sources that have caches managed by this instance.
        /// </summary>
        IEnumerable<IValue> DataSourcesCached { get; }

        /// <summary>
        /// Gets the sampling intervals for which there are caches managed by this instance.
        /// </summary>
        IEnumerable<int> SamplingIntervals { get; }

        /// <summary>
        /// Add caches for the specified trend viewer with the specified data sources, sampling interval, and capcity.
        /// </summary>
        /// <param name="trendViewerName">The trend viewer for which to add the caches.</param>
        /// <param name="dataSourceNames">The data sources for which to add caches.</param>
        /// <param name="samplingInterval">The sampling interval for the new caches.</param>
        /// <param name="bufferSize">The capacity for the new caches.</param>
        void AddCachesForTrendViewer(string trendViewerName, IEnumerable<string> dataSourceNames, int samplingInterval, int bufferSize);

        /// <summary>
        /// Gets the cache corresponding to the specified data source and trend viewer, or null if there is no such cache.
        /// </summary>
        /// <param name="trendViewerName">Name of the trend viewer the cache belongs to.</param>
        /// <param name="dataSourceName">Name of the data source the cache belongs to.</param>
        /// <returns>The cache, or null if there is no such cache.</returns>
        ICurveDataCache GetCurveDataCache(string trendViewerName, string dataSourceName);

        /// <summary>
        /// Gets the caches with the specified sampling interval.
        /// </summary>
        /// <param name="samplingInterval">The desired sampling interval.</param>
        /// <returns>The corresponding caches.</returns>
        IEnumerable<ICurveDataCache> GetCurveDataCaches(int samplingInterval);

        /// <summary>
        /// Gets the caches owned by the specified trend viewer.
        /// </summary>
        /// <param name="trendViewerName">The name of the trend viewer for which to retrieve caches.</param>
        /// <returns>The corresponding caches.</returns>
        IEnumerable<ICurveDataCache> GetCurveDataCaches(string trendViewerName);

        /// <summary>
        /// Clears the curve data caches for the specified log items.
        /// </summary>
        /// <param name="logItems">The log items for which to clear caches.</param>
        void ClearCurveDataCachesForLogItems(IEnumerable<ILogItem> logItems);

        /// <summary>
        /// Update the sampling interval and buffer size for the caches that correspond to a trend viewer with the specified name.
        /// </summary>
        /// <param name="trendViewerName">The name of the trend viewer for which to update curve data.</param>
        /// <param name="newSamplingInterval">The new sampling interval.</param>
        /// <param name="newBufferSize">The new buffer size.</param>
        void UpdateCacheParameters(string trendViewerName, int newSamplingInterval, int newBufferSize);

        /// <summary>
        /// Adds the specified values to curve data caches with the specified sampling interval and values.
        /// </summary>
        /// <param name="samplingInterval">The desired sampling interval for the caches to be updated.</param>
        /// <param name="dataSourceNames">The expected data source names corresponding to the values.</param>
        /// <param name="curveData">The curve data values.</param>
        void AddValuesToCache(int samplingInterval, IEnumerable<string> dataSourceNames, IDictionary<IValue, IList<ILogData>> curveData);

        /// <summary>
        /// Replaces the cached values of the trend viewer's data sources with the values given.
        /// </summary>
        void UpdateCacheValues(IList<string> dataSourceNames, string trendViewerName, IDictionary<IValue, IList<ILogData>> updatedValues, int samplingInterval);
    }
}
