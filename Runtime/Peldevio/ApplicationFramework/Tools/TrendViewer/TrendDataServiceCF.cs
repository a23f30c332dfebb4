/*
 * Keeps in-memory curve data caches for the trend viewers configured in an XML file and answers
 * curve data requests from these caches or from data logger files. StartCaching reads the
 * configuration, builds caches per viewer and data source, pre-fills them from logger history and
 * starts one timer per distinct sampling interval, each of which appends the latest values to
 * every cache with that interval. GetCurveData serves history requests by grouping log items per
 * data logger and reading each logger's file once, and other requests from the caches.
 * UpdateCacheForTrendViewers re-sizes a viewer's caches, reloads them from file and adds or
 * removes timers to match the sampling intervals in use. A single lock object guards cache
 * contents and the timer dictionary between timer callbacks and callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Utilities.Threading;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.TrendViewer
{
    /// <summary>
    /// Implements ITrendDataServiceCF; interface members are implemented explicitly, so callers
    /// reach them only through the interface, while derived classes use the protected members.
    /// </summary>
    public class TrendDataServiceCF : ITrendDataServiceCF
    {
        private static readonly ILog ObjLogger = LogManager.GetLogger(typeof (TrendDataServiceCF));

        private readonly TrendViewerHelper _helper;
        private readonly object _lockObject = new object();
        /// <summary>
        /// Maps the IValue named by a viewer's max-time attribute to the viewer name and history
        /// interval recorded for it; one IValue can collect several subscriptions.
        /// </summary>
        private readonly IDictionary<object, IList<CurveSubscription>> _mapPresenterToDataSources;
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;
        private readonly ILazy<IDateTimeEditService> _dateTimeEditService;
        /// <summary>
        /// Built lazily by DataLoggersByName and null until first read.
        /// </summary>
        private IDictionary<string, IDataLogger> _dataLoggersByName;
        /// <summary>
        /// Backing delegate for the explicit DataLoggerCleared event; raised after the matching
        /// caches have been cleared.
        /// </summary>
        private EventHandler<DataLoggerEventArgs> _dataLoggerCleared;
        private readonly ICurveDataCacheManager _curveDataCacheManager;
        /// <summary>
        /// One timer per sampling interval in milliseconds, shared by all caches with that
        /// interval; read and changed only while _lockObject is held.
        /// </summary>
        private readonly IDictionary<int, Timer> _timerBySamplingInterval;

        protected ICurveDataCacheManager CurveDataCacheManager
        {
            get { return _curveDataCacheManager; }
        }

        protected IDictionary<int, Timer> TimerBySamplingInterval
        {
            get { return _timerBySamplingInterval; }
        }

        /// <summary>
        /// Resolves both services lazily from ServiceContainerCF, so neither is created until first
        /// used.
        /// </summary>
        public TrendDataServiceCF() : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(), ServiceContainerCF.GetServiceLazy<IDateTimeEditService>())
        {
        }

        public TrendDataServiceCF(ILazy<IGlobalReferenceService> globalReferenceService, ILazy<IDateTimeEditService> dateTimeEditService)
        {
            Assert.IsNotNull(globalReferenceService, "globalReferenceService");
            _helper = new TrendViewerHelper();
            _globalReferenceService = globalReferenceService;
            _dateTimeEditService = dateTimeEditService;
            _curveDataCacheManager = new CurveDataCacheManager();
            _mapPresenterToDataSources = new Dictionary<object, IList<CurveSubscription>>();
            _timerBySamplingInterval = new Dictionary<int, Timer>();
        }

        private IDictionary<string, IDataLogger> DataLoggersByName
        {
            // On first access, asks the global reference service for all IDataLogger objects,
            // indexes them by Name and subscribes to each Cleared event; two loggers with the same
            // Name make Dictionary.Add throw.
            get
            {
                if (_dataLoggersByName == null)
                {
                    _dataLoggersByName = new Dictionary<string, IDataLogger>();
                    var dataLoggers = _globalReferenceService.Value.GetObjects<IDataLogger>(true);

                    foreach (var dataLogger in dataLoggers)
                    {
                        _dataLoggersByName.Add(dataLogger.Name, dataLogger);
                        dataLogger.Cleared += DataLoggerCleared;
                    }
                }

                return _dataLoggersByName;
            }
        }

        /// <summary>
        /// Timer callback; the state object is the NonReentrantActionExecutor built in CreateTimer.
        /// </summary>
        private static void InvokeAction(object action)
        {
            ((NonReentrantActionExecutor) action).Invoke();
        }

        /// <summary>
        /// Handles a logger's Cleared event by dropping the cached values of that logger's log
        /// items under the lock, then notifying subscribers. _dataLoggersByName is read directly
        /// because this handler is only attached while that dictionary is being built, so it is set
        /// by then.
        /// </summary>
        private void DataLoggerCleared(object sender, EventArgs e)
        {
            var dataLogger = (IDataLogger) sender;
            lock (_lockObject)
            {
                CurveDataCacheManager.ClearCurveDataCachesForLogItems(_dataLoggersByName[dataLogger.Name].LogItems);
            }
            _dataLoggerCleared.Fire(this, new DataLoggerEventArgs(dataLogger.Name));
        }

        /// <summary>
        /// The order matters: caches must exist before timers start, because the timer intervals
        /// come from the caches' SamplingIntervals, and the tags to activate are the data sources
        /// that were cached.
        /// </summary>
        public void StartCaching()
        {
            var document = LoadTrendViewerConfiguration();
            SetupCachesFromDocumentContent(document);
            CreateAndStartDataCacheTimers();
            TrendDataHelper.ActivateTags(CurveDataCacheManager.DataSourcesCached);
        }

        /// <summary>
        /// Calls SetupCache for each trend viewer element of the root; viewers without a data
        /// sources element are skipped.
        /// </summary>
        protected void SetupCachesFromDocumentContent(XDocument document)
        {
            var trendViewers = document.Root.Elements(TrendDataHelper.TealXmlTrendViewerTag);

            if (trendViewers == null)
            {
                return;
            }

            foreach (var trendViewer in trendViewers)
            {
                var dataSourcesElement = trendViewer.Element(TrendDataHelper.TealXmlDataSourcesTag);

                if (dataSourcesElement == null)
                {
                    continue;
                }

                SetupCache(trendViewer, dataSourcesElement);
            }
        }

        /// <summary>
        /// Builds the caches of one viewer. The name, time and history interval attributes are
        /// required, and the history interval must parse; if any step fails the viewer gets no
        /// cache. When the max-time attribute can be read, the period comes from the data source it
        /// names, otherwise from the time attribute.
        /// </summary>
        private void SetupCache(XElement trendViewerElement, XElement dataSourcesElement)
        {
            var historyInterval = 0;
            var period = TimeSpan.Zero;
            string name;

            if (
                !TrendDataHelper.TryReadAttribute(trendViewerElement, TrendDataHelper.TealXmlTrendViewerNameAttribute,
                                                  out name))
            {
                return;
            }

            string timeRange;
            string historyIntervalAttributeValue;

            if (!TrendDataHelper.TryReadAttribute(trendViewerElement, TrendDataHelper.TealXmlTimeAttribute,
                                                  out timeRange))
            {
                return;
            }

            if (
                !TrendDataHelper.TryReadAttribute(trendViewerElement, TrendDataHelper.TealXmlHistoryIntervalAttribute,
                                                  out historyIntervalAttributeValue))
            {
                return;
            }

            if (!TrendDataHelper.TryParseAttribute(TrendDataHelper.TealXmlHistoryIntervalAttribute,
                                                   historyIntervalAttributeValue, ref historyInterval))
            {
                return;
            }

            string maxTimeRange;

            if (TrendDataHelper.TryReadAttribute(trendViewerElement, TrendDataHelper.TealXmlMaxTimeAttribute, true,
                                                 out maxTimeRange))
            {
                if (!TryReadPeriodFromDataSource(name, maxTimeRange, historyInterval, out period))
                {
                    return;
                }
            }
            else
            {
                period = TrendDataHelper.ParseTimeRange(timeRange);
            }

            // Sampling interval and buffer size are both derived from the period and history
            // interval by TrendViewerHelper; the sampling interval also keys the timer in
            // TimerBySamplingInterval.
            var samplingInterval = _helper.GetSamplingInterval(period, historyInterval);

            int bufferSize = _helper.GetBufferSize(period, historyInterval);

            var dataSourceNames = GetDataSourceNames(dataSourcesElement);

            CurveDataCacheManager.AddCachesForTrendViewer(name, dataSourceNames, samplingInterval, bufferSize);

            // Pre-fills the new caches with the last period of history: history mode sends names
            // that match a data logger to the file, with maxNumberOfValues 0 and the sampling
            // interval as the file spacing.
            var now = _dateTimeEditService.Value.LocalTime;

            var curveDataForTrendViewer = GetCurveData(name, dataSourceNames, now - period, now, samplingInterval, 0,
                                                       historyMode: true);

            CurveDataCacheManager.AddValuesToCache(samplingInterval, dataSourceNames, curveDataForTrendViewer);
        }

        /// <summary>
        /// Looks up the IValue named by the max-time attribute, records the viewer's subscription
        /// on it and derives the period from its current value; returns false with period zero and
        /// logs an error if the object is not found.
        /// </summary>
        private bool TryReadPeriodFromDataSource(string trendViewerName, string maximumTimeRange, int historyInterval,
                                                 out TimeSpan period)
        {
            period = TimeSpan.Zero;

            var value = _globalReferenceService.Value.GetObject<IValue>(maximumTimeRange);

            if (value == null)
            {
                ObjLogger.Error(string.Format("Could not get maximum time range data source {0}", maximumTimeRange));
                return false;
            }

            AddDataSourcePeriodPairToPresenter(value, trendViewerName, historyInterval);

            var variantValue = value.Value as VariantValue;

            period = TrendDataHelper.GetTimeRangeFromDataSource(variantValue);

            return true;
        }

        /// <summary>
        /// Appends to the existing subscription list for the data source, or creates a one-element
        /// list on first use.
        /// </summary>
        private void AddDataSourcePeriodPairToPresenter(object dataSource, string trendViewerName, int historyInterval)
        {
            var dataSourceAndPeriodPair = new CurveSubscription(trendViewerName, historyInterval);

            IList<CurveSubscription> dataSourcePeriods;

            if (_mapPresenterToDataSources.TryGetValue(dataSource, out dataSourcePeriods))
            {
                dataSourcePeriods.Add(dataSourceAndPeriodPair);
            }
            else
            {
                _mapPresenterToDataSources.Add(dataSource, new List<CurveSubscription>{dataSourceAndPeriodPair});
            }
        }

        /// <summary>
        /// Collects the name attribute of each data source element in document order; elements
        /// without a readable name are skipped, and duplicates are kept.
        /// </summary>
        private IList<string> GetDataSourceNames(XElement dataSourcesElement)
        {
            var dataSourceNames = new List<string>();
            var dataSources = dataSourcesElement.Elements(TrendDataHelper.TealXmlDataSourceTag);

            foreach (var dataSource in dataSources)
            {
                string name;

                if (TrendDataHelper.TryReadAttribute(dataSource, TrendDataHelper.TealXmlDataSourceNameAttribute, out name))
                {
                    dataSourceNames.Add(name);
                }
            }

            return dataSourceNames;
        }

        /// <summary>
        /// The configuration file is read from the application's startup directory; a missing or
        /// malformed file makes XDocument.Load throw, which StartCaching does not catch.
        /// </summary>
        private XDocument LoadTrendViewerConfiguration()
        {
            return XDocument.Load(Path.Combine(PeldevioApplication.StartupPath, TrendDataHelper.TealXmlFileName));
        }

        /// <summary>
        /// Lazy iterator: names are resolved only as the result is enumerated. Names without a
        /// matching logger are skipped, and a logger is yielded once per matching name, so it can
        /// appear more than once.
        /// </summary>
        IEnumerable<IDataLogger> ITrendDataServiceCF.GetDataLoggersByDataSourceNames(IEnumerable<string> dataSourceNames)
        {
            foreach (var dataSourceName in dataSourceNames)
            {
                IDataLogger dataLogger;

                if (!TryGetDataLoggerByDataSourceName(dataSourceName, out dataLogger))
                {
                    continue;
                }

                yield return dataLogger;
            }
        }

        /// <summary>
        /// Explicit event backed by _dataLoggerCleared; fired from the DataLoggerCleared handler.
        /// </summary>
        event EventHandler<DataLoggerEventArgs> ITrendDataServiceCF.DataLoggerCleared
        {
            add { _dataLoggerCleared += value; }
            remove { _dataLoggerCleared -= value; }
        }

        IDictionary<IValue, IList<ILogData>> ITrendDataServiceCF.GetCurveData(string trendViewerName,
                                                                              IEnumerable<string> dataSourceNames,
                                                                              DateTime startTime, DateTime stopTime,
                                                                              int updateInterval,
                                                                              int maxNumberOfValues,
                                                                              bool historyMode)
        {
            return GetCurveData(trendViewerName, dataSourceNames, startTime, stopTime, updateInterval, maxNumberOfValues,
                                historyMode);
        }

        /// <summary>
        /// Builds one result entry per resolved data source. In history mode a name whose first
        /// path segment matches a data logger is routed to the file read, even if the log item is
        /// then not found, and never to the caches; any other name, and every name outside history
        /// mode, is read from the viewer's cache for the time range. File data is added after all
        /// cache entries.
        /// </summary>
        protected virtual IDictionary<IValue, IList<ILogData>> GetCurveData(string trendViewerName,
                                                                            IEnumerable<string> dataSourceNames,
                                                                            DateTime startTime, DateTime stopTime,
                                                                            int updateInterval, int maxNumberOfValues,
                                                                            bool historyMode)
        {
            var returnDictionary = new Dictionary<IValue, IList<ILogData>>();

            var loggersToLogItems = new Dictionary<IDataLogger, IList<ILogItem>>();

            foreach (var dataSourceName in dataSourceNames)
            {
                if (historyMode)
                {
                    if (TryAddDataLoggerForHistorySource(loggersToLogItems, dataSourceName))
                    {
                        continue;
                    }
                }

                var curveDataCache = CurveDataCacheManager.GetCurveDataCache(trendViewerName, dataSourceName);

                if (curveDataCache == null)
                {
                    ObjLogger.Error(string.Format("Could not get curve data cache for data source {0}", dataSourceName));
                    continue;
                }

                AddCurveDataCache(startTime, stopTime, curveDataCache, returnDictionary);
            }

            if (historyMode)
            {
                AddCurveDataFromFileForHistoryLogItems(loggersToLogItems, returnDictionary, startTime, stopTime, maxNumberOfValues, updateInterval);
            }

            return returnDictionary;
        }

        /// <summary>
        /// File-only variant of GetCurveData used when reloading caches: names that do not match a
        /// data logger produce no entry at all.
        /// </summary>
        private IDictionary<IValue, IList<ILogData>> GetCurveDataFromFile(IEnumerable<string> dataSourceNames,
            DateTime startTime, DateTime stopTime, int maximumNumberOfValues, int updateInterval)
        {
            var returnDictionary = new Dictionary<IValue, IList<ILogData>>();
            var loggersToLogItems = new Dictionary<IDataLogger, IList<ILogItem>>();

            foreach (var dataSourceName in dataSourceNames)
            {
                TryAddDataLoggerForHistorySource(loggersToLogItems, dataSourceName);
            }

            AddCurveDataFromFileForHistoryLogItems(loggersToLogItems, returnDictionary, startTime, stopTime,
                maximumNumberOfValues, updateInterval);

            return returnDictionary;
        }

        /// <summary>
        /// Returns true whenever the name's first segment matches a logger, so GetCurveData skips
        /// the cache; the log item itself is matched on its full name, and if none matches an error
        /// is logged and nothing is added.
        /// </summary>
        private bool TryAddDataLoggerForHistorySource(IDictionary<IDataLogger, IList<ILogItem>> loggersToLogItems, string dataSourceName)
        {
            var historyDataSourceFullName = dataSourceName;

            IDataLogger dataLogger;

            if (!TryGetDataLoggerByDataSourceName(historyDataSourceFullName, out dataLogger))
            {
                return false;
            }

            var logItem =
                dataLogger.LogItems.FirstOrDefault(item => item.FullName == historyDataSourceFullName);

            if (logItem == null)
            {
                ObjLogger.Error(string.Format("Could not get history data source {0}", historyDataSourceFullName));
                return true;
            }

            AddLogItem(loggersToLogItems, dataLogger, logItem);

            return true;
        }

        /// <summary>
        /// The first segment of the object path returned by GlobalsBase.SplitObjectPath is taken as
        /// the logger name; a null or empty first segment yields false with a null logger.
        /// </summary>
        private bool TryGetDataLoggerByDataSourceName(string fullName, out IDataLogger dataLogger)
        {
            var name = GlobalsBase.SplitObjectPath(fullName).FirstOrDefault();

            if (string.IsNullOrEmpty(name))
            {
                dataLogger = null;
                return false;
            }

            return DataLoggersByName.TryGetValue(name, out dataLogger);
        }

        /// <summary>
        /// Groups log items per logger so each logger's file is read once for all of its items.
        /// </summary>
        private void AddLogItem(IDictionary<IDataLogger, IList<ILogItem>> loggersToLogItems, IDataLogger dataLogger, ILogItem logItem)
        {
            IList<ILogItem> logItems;

            if (loggersToLogItems.TryGetValue(dataLogger, out logItems))
            {
                logItems.Add(logItem);
            }
            else
            {
                loggersToLogItems.Add(dataLogger, new List<ILogItem> {logItem});
            }
        }

        private void AddCurveDataFromFileForHistoryLogItems(
            IEnumerable<KeyValuePair<IDataLogger, IList<ILogItem>>> loggersToLogItems,
            IDictionary<IValue, IList<ILogData>> returnDictionary, DateTime startTime, DateTime stopTime, int maximumNumberOfValues, int updateInterval)
        {
            // Multiplying milliseconds by TimeSpan.TicksPerMillisecond gives ticks, the unit the
            // filter expects; for example an interval of 500 ms gives 500 * 10,000 = 5,000,000
            // ticks.
            var fileIntervalInMilliseconds = (long) (updateInterval*TimeSpan.TicksPerMillisecond);

            foreach (var loggerToLogItems in loggersToLogItems)
            {
                // Distinct removes log items requested twice for the same logger before the file
                // read.
                var logDataPerLogItem = GetLogDataFromFileForLogItems(loggerToLogItems.Key,
                                                                      loggerToLogItems.Value.Distinct().ToArray(), startTime, stopTime, maximumNumberOfValues, fileIntervalInMilliseconds);
                // When the logger returns no data, each requested item still gets an empty list,
                // so every requested item that was found has a key in the result.
                if (logDataPerLogItem.Count == 0)
                {
                    AddMissingLogItems(returnDictionary, loggerToLogItems.Value);
                    continue;
                }
                AddDataForExistingLogItems(returnDictionary, logDataPerLogItem);
            }
        }

        /// <summary>
        /// Items already present in the result keep their existing data.
        /// </summary>
        private void AddMissingLogItems(IDictionary<IValue, IList<ILogData>> returnDictionary, IList<ILogItem> logItems)
        {
            foreach (var logItem in logItems)
            {
                if (returnDictionary.ContainsKey(logItem))
                {
                    continue;
                }

                returnDictionary.Add(logItem, new List<ILogData>());
            }
        }

        /// <summary>
        /// Uses Dictionary.Add, so a log item that is already a key in the result makes this throw.
        /// </summary>
        private void AddDataForExistingLogItems(IDictionary<IValue, IList<ILogData>> returnDictionary,
                                                IEnumerable<KeyValuePair<ILogItem, IList<ILogData>>> logDataPerDataSource)
        {
            foreach (var dataSourceWithLogItems in logDataPerDataSource)
            {
                ILogItem dataSource = dataSourceWithLogItems.Key;
                IList<ILogData> logItems = dataSourceWithLogItems.Value;
                returnDictionary.Add(dataSource, logItems);
            }
        }

        /// <summary>
        /// Reads all log data within the given time frame from the data loggers' log files
        /// </summary>
        /// <param name="dataLogger">Data logger to read data from</param>
        /// <param name="logItems">Log items to fetch log data of</param>
        /// <param name="startTime">Lower bound of requested time frame</param>
        /// <param name="endTime">Higher bound of requested time frame</param>
        /// <param name="maximumNumberOfValues">Maximum number of values per log item</param>
        /// <param name="fileIntervalInTicks">Desired time in ticks between two succeeding log data</param>
        /// <returns>Dictionary mapping given log items to the list of read log data</returns>
        private IDictionary<ILogItem, IList<ILogData>> GetLogDataFromFileForLogItems(IDataLogger dataLogger,
            ILogItem[] logItems, DateTime startTime, DateTime endTime, int maximumNumberOfValues,
            long fileIntervalInTicks)
        {
            // Asks the logger for data before startTime with a limit of 1, then for the data that
            // the trend filter selects within the range; the in-range values are appended to the
            // earlier result, which is returned.
            var logDataBefore = dataLogger.GetLogDataBeforeTime(logItems, startTime, 1);

            var logFilter = new TrendLogFilter(fileIntervalInTicks, startTime, endTime, maximumNumberOfValues);

            var logData = dataLogger.GetLogData(logItems, logFilter);

            LogEntryFactory.AppendNewValues(logDataBefore, logData);

            return logDataBefore;
        }

        /// <summary>
        /// Adds nothing when the result or cache is null, the cache has no data source, or the data
        /// source already has an entry, so the first cache found for a data source wins.
        /// </summary>
        private void AddCurveDataCache(DateTime startTime, DateTime stopTime, ICurveDataCache curveDataCache,
                                       IDictionary<IValue, IList<ILogData>> resultDataDictionary)
        {
            if (resultDataDictionary == null)
            {
                return;
            }

            if (curveDataCache == null || curveDataCache.DataSource == null)
            {
                return;
            }

            if (resultDataDictionary.ContainsKey(curveDataCache.DataSource))
            {
                return;
            }

            var curveData = GetCurveDataOfCache(curveDataCache, startTime, stopTime);
            resultDataDictionary.Add(curveDataCache.DataSource, curveData);
        }

        /// <summary>
        /// Read under the lock because timer callbacks append to the same caches concurrently.
        /// </summary>
        private IList<ILogData> GetCurveDataOfCache(ICurveDataCache curveDataCache, DateTime startTime, DateTime stopTime)
        {
            lock (_lockObject)
            {
                return curveDataCache.GetRange(startTime, stopTime);
            }
        }

        /// <summary>
        /// Reconfigures one viewer for a new period. Everything runs under the lock so timer
        /// callbacks cannot touch caches while their sampling interval and buffer size change.
        /// Caches are refilled from file with at most bufferSize values per item, spaced by the new
        /// sampling interval.
        /// </summary>
        void ITrendDataServiceCF.UpdateCacheForTrendViewers(TimeSpan period, string trendViewerName, int historyInterval)
        {
            lock (_lockObject)
            {
                var now = _dateTimeEditService.Value.LocalTime;
                var samplingInterval = _helper.GetSamplingInterval(period, historyInterval);

                var bufferSize = _helper.GetBufferSize(period, historyInterval);

                CurveDataCacheManager.UpdateCacheParameters(trendViewerName, samplingInterval, bufferSize);

                var curveDataCaches = CurveDataCacheManager.GetCurveDataCaches(trendViewerName).ToList();

                if (curveDataCaches.Any())
                {
                    var dataSourceNames = curveDataCaches.Select(c => c.DataSourceName).ToList();

                    var curveDataInTimeFrame = GetCurveDataFromFile(dataSourceNames, now - period, now, bufferSize,
                                                                    samplingInterval);

                    CurveDataCacheManager.UpdateCacheValues(dataSourceNames, trendViewerName, curveDataInTimeFrame,
                                                            samplingInterval);
                }

                // The timer for the new interval is created before unused ones are removed, and
                // after UpdateCacheParameters, so SamplingIntervals already reflects the new
                // interval and its timer is kept.
                CreateTimer(samplingInterval);
                RemoveUnusedTimers();
            }
        }

        /// <summary>
        /// Starts one timer per sampling interval the cache manager reports; intervals that already
        /// have a timer are left as they are.
        /// </summary>
        protected void CreateAndStartDataCacheTimers()
        {
            lock (_lockObject)
            {
                var samplingIntervals = CurveDataCacheManager.SamplingIntervals;

                foreach (var samplingInterval in samplingIntervals)
                {
                    CreateTimer(samplingInterval);
                }
            }
        }

        /// <summary>
        /// Runs on a thread pool thread at each timer tick and appends the latest value to every
        /// cache with this interval; a null cache list means there is nothing to update.
        /// </summary>
        private void UpdateCurveDataCache(int samplingInterval)
        {
            lock (_lockObject)
            {
                var curveDataCaches = CurveDataCacheManager.GetCurveDataCaches(samplingInterval);

                if (curveDataCaches == null)
                {
                    return;
                }

                foreach (var cache in curveDataCaches)
                {
                    cache.AddLatestCurveDataToCache();
                }
            }
        }

        /// <summary>
        /// Timers start at once (due time 0) and then repeat every samplingInterval milliseconds;
        /// for example two viewers with 1000 ms intervals share one timer that updates both sets of
        /// caches.
        /// </summary>
        private void CreateTimer(int samplingInterval)
        {
            var timerAction = new NonReentrantActionExecutor(() => UpdateCurveDataCache(samplingInterval));

            if (TimerBySamplingInterval.ContainsKey(samplingInterval))
            {
                return;
            }

            var timer = new Timer(InvokeAction, timerAction, 0, samplingInterval);
            TimerBySamplingInterval.Add(samplingInterval, timer);
        }

        /// <summary>
        /// Disposes and removes timers whose interval no longer belongs to any cache. The keys are
        /// copied with ToArray first, because removing entries while enumerating Keys would throw.
        /// </summary>
        private void RemoveUnusedTimers()
        {
            var samplingIntervals = CurveDataCacheManager.SamplingIntervals;
            var samplingIntervalsToRemove = TimerBySamplingInterval.Keys.Where(i => !samplingIntervals.Contains(i)).ToArray();

            for (var i = 0; i < samplingIntervalsToRemove.Length; i++)
            {
                var samplingInterval = samplingIntervalsToRemove[i];
                TimerBySamplingInterval[samplingInterval].Dispose();
                TimerBySamplingInterval.Remove(samplingInterval);
            }
        }
    }
}
