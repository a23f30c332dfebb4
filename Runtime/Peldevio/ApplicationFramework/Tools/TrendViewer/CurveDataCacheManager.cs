/*
 * Keeps curve data caches grouped by sampling interval, with each cache tied to one data source
 * and tagged with the names of the trend viewers that use it, so viewers with the same interval,
 * capacity and source share one cache. Trend viewers register through AddCachesForTrendViewer,
 * which creates caches or adds references to existing ones. They later fill caches through
 * AddValuesToCache or UpdateCacheValues and look caches up by viewer name or interval.
 * UpdateCacheParameters moves a viewer's caches to a new interval and capacity by sharing, cloning
 * or changing them in place. Most reads and writes of the shared dictionary go through syncLock.
 */
using Core.Utilities.Assertion;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    public class CurveDataCacheManager : ICurveDataCacheManager
    {
        /// <summary>
        /// Maps each sampling interval to its caches; within one list a data source can appear more
        /// than once when its caches have different capacities, and an interval's entry is removed
        /// once its list is emptied by UpdateCacheParameters.
        /// </summary>
        protected IDictionary<int, IList<ICurveDataCache>> m_CurveDataCachesBySamplingInterval;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(CurveDataCacheManager));
        /// <summary>
        /// Guards m_CurveDataCachesBySamplingInterval and the lists inside it across the public and
        /// private members.
        /// </summary>
        private readonly object syncLock;

        /// <summary>
        /// Resolves the global reference service lazily from the service container, so it is only
        /// created when the first cache is built.
        /// </summary>
        public CurveDataCacheManager()
            : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public CurveDataCacheManager(ILazy<IGlobalReferenceService> globalReferenceService) {
            // Fails at construction with a localized message instead of later inside
            // CreateCurveDataCacheFor.
            Assert.IsNotNull(globalReferenceService, ToolsLanguageResources.GlobalReferenceNotAssignedException);
            m_CurveDataCachesBySamplingInterval = new Dictionary<int, IList<ICurveDataCache>>();
            syncLock = new object();
            this.globalReferenceService = globalReferenceService;
        }
        bool ICurveDataCacheManager.HasAnyCaches
        {
            get { return m_CurveDataCachesBySamplingInterval.Count > 0; }
        }

        IEnumerable<IValue> ICurveDataCacheManager.DataSourcesCached
        {
            get
            {
                // Sources are gathered from every interval under the lock, and duplicates, such as
                // one source cached at two intervals, are dropped after the lock is released.
                var dataSources = new List<IValue>();
                lock (syncLock)
                {
                    foreach (var cachedCurveData in m_CurveDataCachesBySamplingInterval.Values)
                    {
                        var cachedCurveDataDataSources = cachedCurveData.Select(cachedCurveDatum => cachedCurveDatum.DataSource);
                        dataSources.AddRange(cachedCurveDataDataSources);
                    }
                }
                return dataSources.Distinct();
            }
        }

        IEnumerable<int> ICurveDataCacheManager.SamplingIntervals
        {
            get { return m_CurveDataCachesBySamplingInterval.Keys; }
        }

        /// <summary>
        /// Returns the matches from the first interval list holding any cache that references the
        /// viewer, compared case-insensitively; this relies on all of a viewer's caches sharing one
        /// sampling interval, which UpdateCacheParameters maintains by moving them all together.
        /// </summary>
        protected virtual IEnumerable<ICurveDataCache> GetCurveDataCaches(string trendViewerName)
        {
            lock (syncLock)
            {
                foreach (var curveDataCaches in m_CurveDataCachesBySamplingInterval.Values)
                {
                    var curveDataCachesThisTV = curveDataCaches.Where((s) => s.TrendViewerReferences.Contains(trendViewerName, StringComparer.InvariantCultureIgnoreCase));
                    if (curveDataCachesThisTV.Any())
                        return curveDataCachesThisTV;
                }

                return Enumerable.Empty<ICurveDataCache>();
            }
        }

        void ICurveDataCacheManager.AddCachesForTrendViewer(string trendViewerName, IEnumerable<string> dataSourceNames, int samplingInterval, int capacity)
        {
            IList<ICurveDataCache> curveDataCachesForSamplingInterval;
            ICurveDataCache foundCurveDataCache;

            // An unknown interval gets a fresh list holding one new cache per name, with no
            // duplicate check; the null list passed in is not used by the callee.
            if (!m_CurveDataCachesBySamplingInterval.TryGetValue(samplingInterval, out curveDataCachesForSamplingInterval))
            {
                CreateCurveDataCachesWhenSamplingIntervalChanged(trendViewerName, dataSourceNames, samplingInterval, capacity, curveDataCachesForSamplingInterval);
                return;
            }

            var curveDataCachesWithSameCapacity = curveDataCachesForSamplingInterval.Where(s => s.Capacity == capacity);

            foreach (var dataSourceName in dataSourceNames)
            {
                // The match needs both the same capacity and a case-insensitive name match; a
                // same-named cache with another capacity is left alone and a separate cache is
                // created.
                foundCurveDataCache = curveDataCachesWithSameCapacity.Where(c => dataSourceName.Equals(c.DataSourceName, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

                if (foundCurveDataCache != null)
                {
                    foundCurveDataCache.TrendViewerReferences.Add(trendViewerName);
                    continue;
                }

                var newCurveDataCache = this.CreateCurveDataCacheFor(trendViewerName, samplingInterval, capacity, dataSourceName);
                curveDataCachesForSamplingInterval.Add(newCurveDataCache);
            }
        }

        ICurveDataCache ICurveDataCacheManager.GetCurveDataCache(string trendViewerName, string dataSourceName)
        {
            ICurveDataCache resultingCurveDataCache = null;
            // Searches only the caches of the viewer's own interval, then returns the first one
            // whose source name matches case-insensitively, or null when none matches.
            var trendViewerSpecificCurveDataList = GetCurveDataCaches(trendViewerName);
            lock (syncLock)
            {
                foreach (var curveDataCache in trendViewerSpecificCurveDataList)
                {
                    if (!curveDataCache.DataSourceName.Equals(dataSourceName, StringComparison.InvariantCultureIgnoreCase))
                        continue;
                    resultingCurveDataCache = curveDataCache;
                    break;
                }
            }
            return resultingCurveDataCache;
        }

        IEnumerable<ICurveDataCache> ICurveDataCacheManager.GetCurveDataCaches(int samplingInterval)
        {
            IList<ICurveDataCache> resultingCaches;
            // Returns null rather than an empty sequence when the interval has no list.
            m_CurveDataCachesBySamplingInterval.TryGetValue(samplingInterval, out resultingCaches);
            return resultingCaches;
        }

        [DebuggerStepThrough]
        IEnumerable<ICurveDataCache> ICurveDataCacheManager.GetCurveDataCaches(string trendViewerName)
        {
            return GetCurveDataCaches(trendViewerName);
        }

        void ICurveDataCacheManager.ClearCurveDataCachesForLogItems(IEnumerable<ILogItem> logItems)
        {
            foreach (var logItem in logItems)
            {
                lock (syncLock)
                {
                    foreach (var curveDataCaches in m_CurveDataCachesBySamplingInterval.Values)
                    {
                        foreach (var curveDataCache in curveDataCaches)
                        {
                            // Uses ordinal, case-sensitive equality, unlike the case-insensitive
                            // lookups elsewhere, and clears every matching cache at every
                            // interval.
                            if (curveDataCache.DataSourceName == logItem.FullName)
                                curveDataCache.Clear();
                        }
                    }
                }
            }
        }

        void ICurveDataCacheManager.UpdateCacheParameters(string trendViewerName, int newSamplingInterval, int newCapacity)
        {
            IList<ICurveDataCache> newSamplingIntervalCurveDataCaches;
            IList<ICurveDataCache> oldCurveDataCaches;
            // Copied to an array because the loop below adds caches to the interval lists and
            // removes caches from them while it walks this set.
            IEnumerable<ICurveDataCache> oldCurveDataCachesForTrendViewer = GetCurveDataCaches(trendViewerName).ToArray();

            if (!oldCurveDataCachesForTrendViewer.Any())
            {
                Logger.WarnFormat(ToolsLanguageResources.CurveDataCacheManager_UpdateCacheParameters_WarningNoCacheForTrendViewerName, trendViewerName);
                return;
            }

            // The first cache stands for the whole viewer, since all of its caches share one
            // interval.
            var oldSamplingInterval = oldCurveDataCachesForTrendViewer.FirstOrDefault().SamplingInterval;
            // Capacity never shrinks: an old capacity of 500 with a requested 200 gives 500, while
            // a requested 800 gives 800.
            newCapacity = Math.Max(oldCurveDataCachesForTrendViewer.FirstOrDefault().Capacity, newCapacity);

            // Creates the new interval's list up front; when the interval is unchanged this is the
            // same list as oldCurveDataCaches.
            newSamplingIntervalCurveDataCaches = GetOrCreateNewSamplingIntervalCurveDataCachesIfNeeded(newSamplingInterval);
            oldCurveDataCaches = m_CurveDataCachesBySamplingInterval[oldSamplingInterval];

            lock (syncLock)
            {
                foreach (var oldCurveDataCache in oldCurveDataCachesForTrendViewer)
                {
                    // Order of cases: reuse a matching cache that already exists, else copy a
                    // cache other viewers still share, else change the viewer's own cache in
                    // place.
                    ICurveDataCache newCurveCache = GetExistingCurveDataCache(newSamplingIntervalCurveDataCaches, oldCurveDataCache.DataSourceName, newSamplingInterval, newCapacity);

                    if (newCurveCache != null) {
                        AddTrendViewerReference(newCurveCache, trendViewerName);
                        RemoveCurveDataCacheForTrendViewer(oldCurveDataCache, trendViewerName, oldCurveDataCaches);
                        continue;
                    }

                    if (CacheHasMultipleTrendViewerReferences(oldCurveDataCache))
                    {
                        CreateAndMoveCurveDataCacheWithoutTrendViewerReferences(oldCurveDataCache, trendViewerName, newSamplingInterval, newCapacity, newSamplingIntervalCurveDataCaches);
                        continue;
                    }

                    UpdateCapacityAndSamplingIntervalForCurveDataCache(oldCurveDataCache, oldSamplingInterval, newSamplingInterval, newCapacity, oldCurveDataCaches,
                        newSamplingIntervalCurveDataCaches);
                }
            }
            // Drops the old interval's entry only when every cache has been moved or removed from
            // it.
            RemoveEmptyCurveDataCachesList(oldSamplingInterval, oldCurveDataCaches);
        }

        private void RemoveEmptyCurveDataCachesList(int oldSamplingInterval, IList<ICurveDataCache> oldCurveDataCaches)
        {
            if (oldCurveDataCaches.Count != 0) return;
            lock (syncLock)
            {
                m_CurveDataCachesBySamplingInterval.Remove(oldSamplingInterval);
            }
        }

        private void UpdateCapacityAndSamplingIntervalForCurveDataCache(ICurveDataCache oldCurveDataCache, int oldSamplingInterval, int newSamplingInterval, int newCapacity,
            IList<ICurveDataCache> oldCurveDataCaches, 
            IList<ICurveDataCache> newSamplingIntervalCurveDataCaches)
        {
            // Capacity is set even when the interval stays the same; the cache changes lists only
            // when the interval differs.
            oldCurveDataCache.Capacity = newCapacity;
            if (oldSamplingInterval == newSamplingInterval) return;
            oldCurveDataCache.SamplingInterval = newSamplingInterval;
            oldCurveDataCaches.Remove(oldCurveDataCache);
            newSamplingIntervalCurveDataCaches.Add(oldCurveDataCache);
        }

        private void CreateAndMoveCurveDataCacheWithoutTrendViewerReferences(ICurveDataCache oldCurveDataCache, string trendViewerName, int samplingInterval, int capacity,
            IList<ICurveDataCache> newSamplingIntervalCurveDataCaches)
        {
            // A clone that is not an ICurveDataCache leaves everything unchanged, so the viewer
            // keeps referencing the old cache.
            var curveDataCacheWithoutTrendViewerReferences = ((ICloneable)oldCurveDataCache).Clone() as ICurveDataCache;

            if (curveDataCacheWithoutTrendViewerReferences == null)
                return;

            // Other viewers' names are cleared from the copy so that it belongs only to this
            // viewer, and this viewer's name is then removed from the original, which the other
            // viewers keep.
            curveDataCacheWithoutTrendViewerReferences.TrendViewerReferences.Clear();
            curveDataCacheWithoutTrendViewerReferences.SamplingInterval = samplingInterval;
            
            newSamplingIntervalCurveDataCaches.Add(curveDataCacheWithoutTrendViewerReferences);
            curveDataCacheWithoutTrendViewerReferences.TrendViewerReferences.Add(trendViewerName);
            curveDataCacheWithoutTrendViewerReferences.Capacity = capacity;
            oldCurveDataCache.TrendViewerReferences.Remove(trendViewerName);
        }

        private IList<ICurveDataCache> GetOrCreateNewSamplingIntervalCurveDataCachesIfNeeded(int newSamplingInterval)
        {
            IList<ICurveDataCache> curveDataCachesForNewSamplingInterval;
            lock (syncLock)
            {
                // Creates and registers an empty list on first use so that callers always receive
                // a list they can add to.
                if (!m_CurveDataCachesBySamplingInterval.TryGetValue(newSamplingInterval, out curveDataCachesForNewSamplingInterval))
                {
                    curveDataCachesForNewSamplingInterval = new List<ICurveDataCache>();
                    m_CurveDataCachesBySamplingInterval.Add(newSamplingInterval, curveDataCachesForNewSamplingInterval);
                }
            }

            return curveDataCachesForNewSamplingInterval;
        }

        void ICurveDataCacheManager.UpdateCacheValues(IList<string> dataSourceNames, string trendViewerName, IDictionary<IValue, IList<ILogData>> updatedValues, int samplingInterval)
        {
            // Exits when the dictionary is empty or its first entry's list is empty; only the
            // first entry's list is checked.
            if (!updatedValues.Any() || !updatedValues.Values.Any() || !updatedValues.Values.First().Any())
                return;
            // Clearing first makes each matched cache empty, so the new values replace its
            // contents instead of being ignored by the empty check in AddValuesToCache.
            AddValuesToCache(samplingInterval, dataSourceNames, trendViewerName, updatedValues, clearCache: true);
        }

        void ICurveDataCacheManager.AddValuesToCache(int samplingInterval, IEnumerable<string> dataSourceNames, IDictionary<IValue, IList<ILogData>> curveData)
        {
            // An empty viewer name lets the cache lookup match a source regardless of which
            // viewers reference it.
            AddValuesToCache(samplingInterval, dataSourceNames, string.Empty, curveData);
        }

        protected virtual void AddValuesToCache(int samplingInterval, IEnumerable<string> dataSourceNames, string trendViewerName, IDictionary<IValue, IList<ILogData>> curveDataDictionary, bool clearCache = false)
        {
            IList<ICurveDataCache> curveDataCachesForSamplingInterval;

            if (!m_CurveDataCachesBySamplingInterval.TryGetValue(samplingInterval, out curveDataCachesForSamplingInterval))
                return;
            foreach (var dataSourceName in dataSourceNames)
            {
                // Values are matched by the log item's full name using ordinal equality; keys that
                // are not ILogItem instances never match.
                var updatedValues = curveDataDictionary.FirstOrDefault(values => (values.Key as ILogItem)?.FullName == dataSourceName).Value;

                if (updatedValues == null)
                    continue;

                // Takes the first cache with that exact source name and, when a viewer name is
                // given, one that references that viewer.
                var curveDataCache = curveDataCachesForSamplingInterval.FirstOrDefault(cache => cache.DataSourceName == dataSourceName &&
                    (string.IsNullOrEmpty(trendViewerName) || cache.TrendViewerReferences.Contains(trendViewerName)));

                if (curveDataCache == null)
                    continue;

                if (clearCache) curveDataCache.Clear();

                // Values are added only to an empty cache, so without clearCache a cache that
                // already holds data is left unchanged.
                if (curveDataCache.IsEmpty)
                    foreach (var updatedValue in updatedValues)
                        curveDataCache.Add(updatedValue);
            }
        }
        private bool CacheHasMultipleTrendViewerReferences(ICurveDataCache curveDataCache)
        {
            // More than one name means other viewers depend on the cache, so UpdateCacheParameters
            // has to copy it instead of changing it.
            return curveDataCache.TrendViewerReferences.Count > 1;
        }

        private ICurveDataCache GetExistingCurveDataCache(IList<ICurveDataCache> curveDataCaches, string dataSourceName, int samplingInterval, int capacity)
        {
            // Names match case-insensitively, while interval and capacity must match exactly.
            return curveDataCaches.Where(s => s.SamplingInterval == samplingInterval && s.Capacity == capacity &&
                                              s.DataSourceName.Equals(dataSourceName,
                                                  StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        }

        private void AddTrendViewerReference(ICurveDataCache curveDataCache, string trendViewerName)
        {
            curveDataCache.TrendViewerReferences.Add(trendViewerName);
        }

        private void RemoveCurveDataCacheForTrendViewer(ICurveDataCache curveDataCache, string trendViewerName, IList<ICurveDataCache> curveDataCachesToEdit)
        {
            // Removes one occurrence of the name, and the cache leaves the list only when no
            // viewer references it any longer.
            curveDataCache.TrendViewerReferences.Remove(trendViewerName);

            if (curveDataCache.TrendViewerReferences.Count > 0)
                return;

            curveDataCachesToEdit.Remove(curveDataCache);
        }

        private void CreateCurveDataCachesWhenSamplingIntervalChanged(string trendViewerName, IEnumerable<string> dataSources, int samplingInterval, int capacity, IList<ICurveDataCache> curveDataCachesBySamplingTime)
        {
            // Builds a new list that is then registered under the interval; Dictionary.Add throws
            // when that interval is already a key.
            curveDataCachesBySamplingTime = new List<ICurveDataCache>();
            foreach (var dataSource in dataSources)
            {
                var newCurveDataCache = CreateCurveDataCacheFor(trendViewerName, samplingInterval, capacity, dataSource);
                curveDataCachesBySamplingTime.Add(newCurveDataCache);
            }

            lock (syncLock)
            {
                m_CurveDataCachesBySamplingInterval.Add(samplingInterval, curveDataCachesBySamplingTime);
            }
        }

        private ICurveDataCache CreateCurveDataCacheFor(string trendViewerName, int samplingInterval, int capacity, string dataSource)
        {
            // Looks up the data source object by its name through the global reference service and
            // stores it alongside the name in the new cache.
            var value = globalReferenceService.Value.GetObject<IValue>(dataSource);
            ICurveDataCache curveDataCache = new CurveDataCache(samplingInterval, capacity, dataSource, value);
            curveDataCache.TrendViewerReferences.Add(trendViewerName);
            return curveDataCache;
        }

    }
}
