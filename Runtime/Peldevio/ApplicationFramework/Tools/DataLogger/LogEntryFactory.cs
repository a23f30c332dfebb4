/*
 * Turns stored log rows into a separate list of timestamped values for each log item.
 * AddFromDataReader reads a data reader row by row and matches columns to items by name. An
 * optional filter decides which rows to keep, may change their time, and can end the read. The
 * lists it fills belong to the factory, so later calls add to the same dictionary. The static
 * helpers build the same per-item shape from entries already loaded, and merge a newer batch into
 * an existing one by time.
 */
namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;

    using Peldevio.ApplicationFramework.Storage.Common;

    using log4net;

    public class LogEntryFactory
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(LogEntryFactory));

        private readonly List<ILogItem> logItems;

        private readonly ILogFilter logFilter;

        /// <summary>
        /// Holds one list for each item passed to the constructor. The lists are created up front,
        /// so every item has a key even when no rows are read.
        /// </summary>
        private readonly IDictionary<ILogItem, IList<ILogData>> logDataByLogItem;

        public IDictionary<ILogItem, IList<ILogData>> LogDataByLogItem
        {
            get
            {
                return this.logDataByLogItem;
            }
        }

        public LogEntryFactory(IEnumerable<ILogItem> logItems, ILogFilter logFilter = null)
        {
            Assert.IsNotNull(logItems, "LogItems are missing.");
            this.logItems = logItems.ToList();
            this.logDataByLogItem = new Dictionary<ILogItem, IList<ILogData>>();
            this.logFilter = logFilter;

            foreach (var logItem in this.logItems)
            {
                this.LogDataByLogItem[logItem] = new List<ILogData>();
            }
        }

        public IDictionary<ILogItem, IList<ILogData>> AddFromDataReader(IDataReader reader)
        {
            // The time column must exist, or GetOrdinal fails before any row is read. Columns are
            // matched to items once here, not again for each row.
            var logTimeOrdinal = reader.GetOrdinal(LogTable.ColumnDateTime);
            var logItemOrdinalByItem = this.CreateOrdinalByLogItem(reader);

            while (reader.Read())
            {
                var logTime = reader.GetDateTime(logTimeOrdinal);
                // The filter may rewrite logTime through ref, and the rewritten time is the one
                // stored. A rejected row can still end the read.
                if (!this.StartLogData(ref logTime))
                {
                    if (this.StopLogData())
                    {
                        break;
                    }

                    continue;
                }

                var itemCount = this.logItems.Count();
                for (var i = 0; i < itemCount; i++)
                {
                    var logItemLogData = this.LogDataByLogItem[this.logItems[i]];
                    try
                    {
                        var logValue = new LogData(reader.GetValue(logItemOrdinalByItem[this.logItems[i]]), logTime);
                        // Inserting at index 0 puts the most recently read value first: rows read
                        // at times 1, 2 and 3 give the list [3, 2, 1].
                        logItemLogData.Insert(0, logValue);
                        this.UpdateWithLastRead(logValue);
                    }
                    catch (InvalidOperationException e)
                    {
                        // A failure for one item drops only that item's value for this row; the
                        // other items are still read.
                        Logger.Error($"No log data for {this.logItems[i].Name} at {logTime}", e);
                    }
                }

                if (this.StopLogData())
                {
                    break;
                }
            }

            // Returns the factory's own dictionary, so values from earlier calls are still in it.
            return this.LogDataByLogItem;
        }

        private IDictionary<ILogItem, int> CreateOrdinalByLogItem(IDataRecord dataRecord)
        {
            ILogItem logItem;
            var logItemOrdinalByItem = new Dictionary<ILogItem, int>(dataRecord.FieldCount);
            for (var i = 0; i < dataRecord.FieldCount; i++)
            {
                var tableName = dataRecord.GetName(i);
                // Columns whose name matches no item are left out of the map.
                logItem = this.logItems.FirstOrDefault(a => a.Name == tableName);
                if (logItem == null)
                {
                    continue;
                }

                logItemOrdinalByItem.Add(logItem, i);
            }

            return logItemOrdinalByItem;
        }

        private bool StartLogData(ref DateTime logTime)
        {
            // Without a filter, every row is used and its time is kept as read.
            return this.logFilter == null || this.logFilter.UseData(ref logTime);
        }

        private void UpdateWithLastRead(ILogData logData)
        {
            if (this.logFilter == null)
            {
                return;
            }

            this.logFilter.UpdateWithLastValueRead(logData);
        }

        private bool StopLogData()
        {
            // Without a filter, the read ends only when the reader runs out of rows.
            return this.logFilter != null && this.logFilter.StopRead;
        }

        internal static void AppendNewValues(IDictionary<ILogItem, IList<ILogData>> existingLogDataByLogItem, IDictionary<ILogItem, IList<ILogData>> newLogDataByLogItem)
        {
            foreach (var newLogData in newLogDataByLogItem)
            {
                var logData = newLogData.Value;
                // Items that the existing dictionary does not track are ignored.
                if (!existingLogDataByLogItem.ContainsKey(newLogData.Key))
                {
                    continue;
                }

                IList<ILogData> existingLogData = existingLogDataByLogItem[newLogData.Key];
                // Only values strictly newer than the last element of the existing list are
                // appended. With a last time of 10:00, new values at 09:59, 10:00 and 10:01 add
                // only 10:01.
                if (existingLogData.Count != 0)
                {
                    var lastData = existingLogData[existingLogData.Count - 1];
                    var lastTime = lastData.LogTime;
                    logData = logData.Where(d => d.LogTime > lastTime).ToList();
                }

                existingLogDataByLogItem[newLogData.Key].AddRange(logData);
            }
        }

        internal static IDictionary<ILogItem, IList<ILogData>> BuildLogDataByItem(IEnumerable<ILogEntry> logEntries, IEnumerable<ILogItem> logItems)
        {
            var logDataByLogItem = new Dictionary<ILogItem, IList<ILogData>>();

            // Duplicate items collapse into one key. Distinct is lazy, so the deduplicated
            // sequence is enumerated again for each entry.
            logItems = logItems.Distinct();
            foreach (var logItem in logItems)
            {
                logDataByLogItem[logItem] = new List<ILogData>();
            }

            foreach (var logEntry in logEntries)
            {
                AddLogValueToLogData(logEntry, logItems, logDataByLogItem);
            }

            return logDataByLogItem;
        }

        private static void AddLogValueToLogData(ILogEntry logEntry, IEnumerable<ILogItem> logItems, IDictionary<ILogItem, IList<ILogData>> logDataByLogItem)
        {
            foreach (var logItem in logItems)
            {
                IList<ILogData> logData;
                if (!logDataByLogItem.TryGetValue(logItem, out logData))
                {
                    continue;
                }
                
                try
                {
                    // First throws InvalidOperationException when the entry has no data whose
                    // table name equals the item name. That case is logged and the item is skipped
                    // for this entry. Inserting at 0 reverses the entry order, as
                    // AddFromDataReader does.
                    var logValue = new LogData(logEntry.LogData.First(d => ((IStorableItem)d).TableName == logItem.Name).Value, logEntry.Time);
                    logData.Insert(0, logValue);
                }
                catch (InvalidOperationException e)
                {
                    Logger.Error($"No log data for {logItem.Name} at {logEntry.Time}", e);
                }
            }
        }
    }
}
