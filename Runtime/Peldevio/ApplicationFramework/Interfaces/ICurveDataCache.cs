namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines functionality for the cache that stores sampled data for curves in the Trend Viewer.
    /// </summary>
    public interface ICurveDataCache : ICloneable
    {
        /// <summary>
        /// Gets or sets the interval between samples in this cache, in milliseconds.
        /// </summary>
        int SamplingInterval { get; set; }

        /// <summary>
        /// Gets the data source that this cache is monitoring.
        /// </summary>
        IValue DataSource { get; }

        /// <summary>
        /// Gets the name of the data source that this cache is monitoring.
        /// </summary>
        string DataSourceName { get; }

        /// <summary>
        /// Gets the list of trend viewers that are using this cache.
        /// </summary>
        IList<string> TrendViewerReferences { get; }

        /// <summary>
        /// Gets the maximum number of samples that may be stored in this cache.
        /// </summary>
        int Capacity { get; set; }

        /// <summary>
        /// Gets a value indicating whether this cache holds any samples.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Adds the latest sample from this cache's data source.
        /// </summary>
        void AddLatestCurveDataToCache();

        /// <summary>
        /// Adds the specified sample to the cache.
        /// </summary>
        /// <param name="logData">The sample to add.</param>
        void Add(ILogData logData);

        /// <summary>
        /// Gets the oldest sample in this cache.
        /// </summary>
        /// <returns>The oldest sample.</returns>
        ILogData GetOldest();

        /// <summary>
        /// Gets the samples in the specified date/time range, inclusive of the start and stop times.
        /// </summary>
        /// <param name="startTime">The time of the first sample in the range.</param>
        /// <param name="stopTime">The time of the last sample in the range.</param>
        /// <returns>The samples.</returns>
        IList<ILogData> GetRange(DateTime startTime, DateTime stopTime);

        /// <summary>
        /// Removes all samples from this cache.
        /// </summary>
        void Clear();
    }
}
