/*
 * Adapts a generic storage backend to the data logger: it writes log rows and a power-off
 * timestamp row, and reads log data back by time range. Log row Ids come from a private counter
 * that wraps after MaxNumberOfLogItems, and new rows are written with Replace, so once the counter
 * wraps a new entry takes the Id of an older row. The constructor restores that counter from the
 * existing table before any write; ClearTable, or a table in an unexpected state, resets it to
 * zero. Writes go through the storage's enqueue interface, while schema checks and most queries
 * run directly, many under a lock on the storage object. Interface members are explicit forwards
 * to protected virtual methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using log4net;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Legacy;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
  /// <summary>
  /// This class wraps the Storage.Common.IStorage interface
  /// </summary>
  public partial class DataLoggerStorage : IDataLoggerStorage
  {
    private static readonly ILog Logger = LogManager.GetLogger(typeof(DataLoggerStorage));
    private readonly IDataLogger _dataLogger;

    // Lazy loaded services
    private readonly ILazy<IStorageCacheService> _storageCacheServiceLazy;
    /// <summary>
    /// Resolved through .Value only when a power-off time has to be written, which supplies the
    /// current local time.
    /// </summary>
    private readonly ILazy<IDateTimeEditService> _dateTimeEditServiceLazy;
    /// <summary>
    /// Null until StorageInstance first runs, unless a storage is passed to the constructor; after
    /// that it caches the instance fetched from the cache service.
    /// </summary>
    private IStorage _storage;

    /// <summary>
    /// Id of the LogEntry for the PowerOff logitem
    /// </summary>
    public const int PowerOffId = 1;
    /// <summary>
    /// DatabaseTableName for PowerOff logitem
    /// </summary>
    public const string PowerOffTableName = "PowerOff";
    /// <summary>
    /// A single shared instance with Id fixed to PowerOffId; every power-off read, write or lookup
    /// overwrites its Time and reuses it.
    /// </summary>
    private readonly ILogEntry _powerOffLogEntry;
    /// <summary>
    /// Holds the last issued Id; 0 means no Id has been issued since the last reset, so the next Id
    /// is 1.
    /// </summary>
    private readonly LogIdCounter _logEntryIdGenerator;

    /// <summary>
    /// DataLoggerStorage
    /// </summary>
    /// <param name="dataLogger">dataLogger</param>
    public DataLoggerStorage(IDataLogger dataLogger)
      : this(
        dataLogger,
        ServiceContainerCF.GetServiceLazy<IStorageCacheService>(),
        ServiceContainerCF.GetServiceLazy<IDateTimeEditService>(),
        null)
    { }

    /// <summary>
    /// DataLoggerStorage
    /// </summary>
    /// <param name="dataLogger">dataLogger</param>
    /// <param name="storageCacheService">storageCacheService</param>
    /// <param name="dateTimeEditService">dateTimeEditService</param>
    /// <param name="storage">storage</param>
    public DataLoggerStorage(IDataLogger dataLogger,
                             ILazy<IStorageCacheService> storageCacheService,
                             ILazy<IDateTimeEditService> dateTimeEditService,
                             IStorage storage)
    {
      // The counter must exist before PowerOffValidation runs, because validation resets it from
      // the table contents.
      _logEntryIdGenerator = new LogIdCounter(dataLogger.MaxNumberOfLogItems);
      _dataLogger = dataLogger;
      _storageCacheServiceLazy = storageCacheService;
      _dateTimeEditServiceLazy = dateTimeEditService;
      _storage = storage;
      _powerOffLogEntry = new LogEntry("");
      _powerOffLogEntry.Id = PowerOffId;

      // Runs during construction, so the storage is fetched and queried before the instance is
      // usable.
      PowerOffValidation();
    }

    private void PowerOffValidation()
    {
      // Locks are taken on the storage object itself, so every member that locks it shares one
      // monitor with any other code locking the same storage.
      lock (StorageInstance)
      {
        // A missing table and an empty table both give null, and both lead to a counter reset
        // below.
        var logId = StorageInstance.Scheme.TableExists(DatabaseTableName) ?
                      StorageInstance.Query.MaxValue<long?>(DatabaseTableName, "Id") :
                      null;

        // no numbered logitems
        if (logId == null)
        {
          _logEntryIdGenerator.Reset();
          return;
        }

        // Provide more rows?
        long logId_ = logId.Value;

        // no row with the Id reserved for power off
        if (!HasPowerOffIdRow(DatabaseTableName))
        {
          // The table has numbered rows but none with Id 1, which the counter's wrap always lands
          // on, so the table is treated as outdated and emptied.
          StarUpWithOldDatabaseTable();
          return;
        }

        // Equality means the counter has already wrapped at least once, so the highest Id says
        // nothing about where writing stopped.
        if (logId_ == _dataLogger.MaxNumberOfLogItems)
        {
          // MaxNumberOfLogItems is reached, continue after the most recently written row
          _logEntryIdGenerator.Reset(StorageInstance.Query.Select(DataReaderToEnumerableConverter.Convert<long>, DatabaseTableName, null, new[] { "Id" }, 1,
                                                                              new[] { new SortColumn("TimeStamp", ListSortDirection.Descending) }).First());
          return;
        }

        // If value is smaller than MaxNumberOfLogItems we add more items to the logging table.
        if (logId_ < _dataLogger.MaxNumberOfLogItems)
        {
          // The table has not filled yet, so writing continues after the highest Id. Example:
          // highest Id 250 with max 1000, so the next entry gets 251.
          _logEntryIdGenerator.Reset(logId_);
          return;
        }

        // Id > MaxNumberOfLogItems
        StarUpWithOldDatabaseTable();
      }
    }

    private void StarUpWithOldDatabaseTable()
    {
      // Unlike ClearTable, this also resets the primary key; the counter goes back to 0 so the
      // next Id is 1.
      StorageInstanceLegacy.ClearTableAndResetPrimaryKey(DatabaseTableName);
      _logEntryIdGenerator.Reset();
    }

    private string DatabaseTableName { get { return _dataLogger.DatabaseTableName; } }
    private IStorage StorageInstance
    {
      get
      {
        // Lazy and unlocked: the "LoggingDriver" storage is fetched on first use and cached in
        // _storage for all later calls.
        return _storage ?? (_storage = _storageCacheServiceLazy.Value.GetStorage("LoggingDriver"));
      }
    }
    /// <summary>
    /// The as cast yields null when the storage doesn't implement the legacy interface.
    /// </summary>
    private IDatabaseManagerLegacy StorageInstanceLegacy { get { return StorageInstance as IDatabaseManagerLegacy; } }
    /// <summary>
    /// The as cast yields null when the storage doesn't implement the enqueue interface; every
    /// write in this class goes through it.
    /// </summary>
    private IEnqueuedStorageOperations EnqueuedStorageOperations { get { return StorageInstance as IEnqueuedStorageOperations; } }

    #region Implementation of IDataLoggerStorage

    [DebuggerStepThrough]
    void IDataLoggerStorage.SaveLogEntryAsync(ILogEntry logEntry)
    {
      // Forwards to SaveLogEntry, which only enqueues the write, so the call returns before the
      // row is stored.
      SaveLogEntry(logEntry);
    }

    [DebuggerStepThrough]
    void IDataLoggerStorage.SaveLogEntriesAsync(ILogEntry[] logEntries, Action callback)
    {
      SaveLogEntriesAsync(logEntries, callback);
    }

    [DebuggerStepThrough]
    void IDataLoggerStorage.SetLogEntryId(ILogEntry[] logEntries)
    {
      SetLogEntryId(logEntries);
    }

    long IDataLoggerStorage.LogEntryCount { [DebuggerStepThrough] get { return LogEntryCount; } }
    bool IDataLoggerStorage.UseFlushInterval { [DebuggerStepThrough] get { return UseFlushInterval; } }
    [DebuggerStepThrough]
    IDictionary<ILogItem, IList<ILogData>> IDataLoggerStorage.GetLogData(IEnumerable<ILogItem> logItems, ILogFilter logFilter)
    {
      return GetLogData(logItems, logFilter);
    }

    [DebuggerStepThrough]
    IDictionary<ILogItem, IList<ILogData>> IDataLoggerStorage.GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime timeFrom, int count)
    { 
      return GetLogDataBeforeTime(logItems, timeFrom, count);
    }

    [DebuggerStepThrough]
    DateTime IDataLoggerStorage.TimeOnLastStoredSample()
    {
      return TimeOnLastStoredSample();
    }

    [DebuggerStepThrough]
    bool IDataLoggerStorage.TableExist(ILogEntry logEntry)
    {
      return TableExist(logEntry.TableName);
    }

    [DebuggerStepThrough]
    bool IDataLoggerStorage.TableExist(string tableName)
    {
      return TableExist(tableName);
    }

    [DebuggerStepThrough]
    DateTime IDataLoggerStorage.ReadPowerOffTime()
    {
      return ReadPowerOffTime();
    }

    [DebuggerStepThrough]
    ILogEntry IDataLoggerStorage.GetPowerOffLogEntry(DateTime powerOffTime)
    {
      return GetPowerOffLogEntry(powerOffTime);
    }

    [DebuggerStepThrough]
    IEnumerable<string> IDataLoggerStorage.GetColumnNames(ILogEntry logEntry)
    {
      return GetColumnNames(logEntry);
    }

    [DebuggerStepThrough]
    bool IDataLoggerStorage.EnsureTableExists(ILogEntry logEntry)
    {
      return EnsureTableExists(logEntry);
    }

    [DebuggerStepThrough]
    bool IDataLoggerStorage.DropInvalidLoggerTable(ILogEntry logEntry)
    {
      return DropInvalidLoggerTable(logEntry);
    }

    [DebuggerStepThrough]
    void IDataLoggerStorage.ClearTable()
    {
      ClearTable();
    }

    #endregion

    #region implementation

    /// <summary>
    /// GetColumnNames
    /// </summary>
    /// <param name="logEntry">logEntry</param>
    /// <returns>IEnumerable&lt;string&gt;</returns>
    protected virtual IEnumerable<string> GetColumnNames(ILogEntry logEntry)
    {
      return StorageInstance.Scheme.GetColumnNames(logEntry.TableName);
    }

    /// <summary>
    /// Reads the time for the last PowerOff. Or return DateTime.MinValue if it is unknown.
    /// </summary>
    /// <returns>DateTime</returns>
    protected virtual DateTime ReadPowerOffTime()
    {
      DateTime powerOffTime = default(DateTime);

      // Without a PowerOff table the time is unknown: the table is created with the current time
      // and MinValue is returned.
      if (!TableExist("PowerOff"))
        return AddPowerOffLogEntryToStorage();
      
      try
      {
        // Reads the TimeStamp of the Id 1 row; FirstOrDefault gives null both when no row exists
        // and when the stored value is null.
        var powerOff = StorageInstance.Query.Select(DataReaderToEnumerableConverter.ConvertNullable<DateTime>, "PowerOff", WhereExpression.Where("Id").IsEqualTo(PowerOffId), new[] { "TimeStamp" }, 1).FirstOrDefault();
        if (powerOff.HasValue)
        {
          powerOffTime = powerOff.Value;
        }
        else
        {
          // A table with no usable power-off time gets the current local time written, and that
          // time is returned in place of a stored one.
          return AddPowerOffLogEntryToStorageWithCystemwatchUTCTime();
        }
      }
      catch (StorageReaderException e)
      {
        Logger.Error(e.Message, e);
        // A read failure is logged and handled like a missing value, so the caller still gets a
        // usable time.
        return AddPowerOffLogEntryToStorageWithCystemwatchUTCTime();
      }
      return powerOffTime;
    }


    private bool HasPowerOffIdRow(string tableName)
    {
      // Counts rows with Id equal to PowerOffId in the given table; validation calls it on the
      // logger table, not on the PowerOff table.
      return StorageInstance.Query.Count(tableName, WhereExpression.Where("Id").IsEqualTo(PowerOffId)) > 0;
    }

    private DateTime AddPowerOffLogEntryToStorage()
    {
      DateTime powerOffTime;
      lock (StorageInstance)
      {
        // Stamps the shared entry before CreateTable and the queued Insert, so the inserted row
        // carries the current local time.
        _powerOffLogEntry.Time = _dateTimeEditServiceLazy.Value.LocalTime;

        StorageInstance.Scheme.CreateTable(_powerOffLogEntry);

        EnqueuedStorageOperations.EnqueueAsync(
          sq => sq.Insert(new IStorableItem[] { _powerOffLogEntry }), null);

        // The freshly inserted time is not returned; MinValue tells the caller that no earlier
        // power-off time was known.
        powerOffTime = DateTime.MinValue;
      }
      return powerOffTime;
    }

    private DateTime AddPowerOffLogEntryToStorageWithCystemwatchUTCTime()
    {
      DateTime powerOffTime;
      lock (StorageInstance)
      {
        powerOffTime = _dateTimeEditServiceLazy.Value.LocalTime;

        // Called while the storage lock is held; WritePowerOffTime only enqueues the update and
        // does not wait for it.
        WritePowerOffTime(powerOffTime);
      }
      return powerOffTime;
    }

    /// <summary>
    /// Write the time for the last PowerOff to the log database.
    /// </summary>
    /// <param name="powerOff"> </param>
    protected virtual void WritePowerOffTime(DateTime powerOff)
    {
      _powerOffLogEntry.Time = powerOff;
      // Uses Update rather than Insert, so it is meant for the existing Id 1 row of the PowerOff
      // table.
      EnqueuedStorageOperations.EnqueueAsync(sq =>
        sq.Update(new[] { _powerOffLogEntry }, true), null);
    }

    /// <summary>
    /// GetPowerOffLogEntry
    /// </summary>
    /// <param name="powerOff"></param>
    /// <returns>LogEntry</returns>
    protected virtual ILogEntry GetPowerOffLogEntry(DateTime powerOff)
    {
      // Mutates and returns the shared entry, so a caller keeping the result sees its Time change
      // on later power-off calls.
      _powerOffLogEntry.Time = powerOff;
      return _powerOffLogEntry;
    }

    /// <summary>
    /// TableExist
    /// </summary>
    /// <param name="databaseTableName">databaseTableName</param>
    /// <returns>TableExist</returns>
    protected virtual bool TableExist(string databaseTableName)
    {
      lock (StorageInstance)
      {
        return StorageInstance.Scheme.TableExists(databaseTableName);
      }
    }

    /// <summary>
    /// TimeOnLastStoredSample
    /// </summary>
    /// <returns>DateTime</returns>
    protected virtual DateTime TimeOnLastStoredSample()
    {
      var lastLogId = _logEntryIdGenerator.Current;
      // Zero means the counter was reset and nothing has been logged since, so there is no last
      // sample to look up.
      if (lastLogId == 0)
        return DateTime.MaxValue;

      try
      {
        // Looks up the row carrying the last issued Id; a missing row or null TimeStamp gives
        // null, mapped to MaxValue below.
        var lastTime = StorageInstance.Query.Select(dr => dr.Read() ? DBNullHelper.ToDateTimeNullable(dr[0]) : null, DatabaseTableName, WhereExpression.Where("Id").IsEqualTo(lastLogId), new[] { "TimeStamp" }, 1);
        return lastTime ?? DateTime.MaxValue;
      }
      catch (StorageReaderException e)
      {
        Logger.Error(e.Message, e);
        return DateTime.MaxValue;
      }
    }

    /// <summary>
    /// SaveLogEntry
    /// </summary>
    /// <param name="logEntry">logEntry</param>
    protected virtual void SaveLogEntry(ILogEntry logEntry)
    {
      // Keeps the previous Id so the counter can be rolled back if building or enqueuing the write
      // throws.
      var currentId = _logEntryIdGenerator.Current;
      var newId = _logEntryIdGenerator.Next();
      try
      {
        // The entry is written under the newly issued Id; after a wrap this Id already belongs to
        // an older row, which Replace overwrites.
        var item = new StorableOverwriteItem(logEntry, newId, false);
        EnqueuedStorageOperations.EnqueueAsync(sq => sq.Replace(new[] { item }), null);
      }
      catch (Exception)
      {
        _logEntryIdGenerator.Reset(currentId);
        throw;
      }
    }

    /// <summary>
    /// SaveLogEntriesAsync
    /// </summary>
    /// <param name="logEntries">logEntries</param>
    /// <param name="callback">callback</param>
    protected virtual void SaveLogEntriesAsync(ILogEntry[] logEntries, Action callback)
    {
      // Assigns no Ids, unlike SaveLogEntry, so the entries are written with whatever Ids they
      // already carry, for example from SetLogEntryId.
      EnqueuedStorageOperations.EnqueueAsync(
        sq => sq.Update(logEntries, true),
        callback);
    }

    /// <summary>
    /// SetLogEntryId
    /// </summary>
    /// <param name="logEntries">logEntries</param>
    protected virtual void SetLogEntryId(ILogEntry[] logEntries)
    {
      // Ids are taken in array order and wrap like Next. Example: current 9, max 10, three
      // entries, so they get 10, 1 and 2.
      var count = logEntries.Count();
      for (int i = 0; i < count; i++)
        logEntries[i].Id = _logEntryIdGenerator.Next();
    }

    /// <summary>
    /// EnsureTableExists
    /// </summary>
    /// <param name="logEntry">logEntry</param>
    /// <returns>bool</returns>
    protected virtual bool EnsureTableExists(ILogEntry logEntry)
    {
      lock (StorageInstance)
      {
        return StorageInstance.Scheme.EnsureTable(logEntry);
      }
    }

    /// <summary>
    /// DropInvalidLoggerTable
    /// </summary>
    /// <param name="logEntry">logEntry</param>
    /// <returns>bool</returns>
    protected virtual bool DropInvalidLoggerTable(ILogEntry logEntry)
    {
      // Only this logger's own table may be dropped; any other table name, or a null entry or
      // logger, returns false without touching storage.
      if (logEntry == null || _dataLogger == null || logEntry.TableName != DatabaseTableName)
        return false;

      lock (StorageInstance)
      {
        // The check runs inside the lock, so no other locked member can write a row between the
        // check and the removal.
        var tableNotEmpty = TableNotEmpty(logEntry.TableName);
        // A non-empty table is removed only when its schema no longer matches the entry; an empty
        // table is kept whatever its schema.
        if (tableNotEmpty && !StorageInstance.Scheme.HasMatchingTable(logEntry))
          StorageInstance.Scheme.RemoveTable(logEntry.TableName);

        // Returns whether the table had rows, not whether it was removed.
        return tableNotEmpty;
      }
    }

    /// <summary>
    /// Check if a table is not empty (for compatibility reasons a table with no rows is considered empty)
    /// </summary>
    /// <param name="tableName"></param>
    /// <returns>if the table contains at least one row</returns>
    private bool TableNotEmpty(string tableName)
    {
      try
      {
        // Reads at most one row and returns whether Read succeeded, so any single row makes the
        // table count as non-empty.
        return StorageInstance.Scheme.TableExists(tableName) && StorageInstance.Query.Select(r => r.Read(), tableName, null, null, 1);
      }
      catch (StorageReaderException e)
      {
        Logger.Error(e.Message, e);
      }

      // Reached only after a logged read failure, which is treated as an empty table.
      return false;
    }

    /// <summary>
    /// ClearTable
    /// </summary>
    protected virtual void ClearTable()
    {
      lock (StorageInstance)
      {
        // Empties the table without the primary-key reset used by StarUpWithOldDatabaseTable; the
        // counter reset makes the next Id 1.
        StorageInstanceLegacy.ClearTable(DatabaseTableName);
        _logEntryIdGenerator.Reset();
      }
    }
    /// <summary>
    /// LogEntryCount
    /// </summary>
    protected virtual long LogEntryCount
    {
      get
      {
        lock (StorageInstance)
        {
          return StorageInstance.Query.Count(DatabaseTableName);
        }
      }
    }
    /// <summary>
    /// UseFlushInterval
    /// </summary>
    protected virtual bool UseFlushInterval
    {
      get
      {
        ILocallyHostedStorage localStorage;
        lock (StorageInstance)
        {
          localStorage = StorageInstance as ILocallyHostedStorage;
          // True only for locally hosted storage with a positive flush interval; any other storage
          // type gives false.
          return localStorage != null && localStorage.FlushInterval > 0;
        }

      }
    }

    /// <summary>
    /// GetLogData
    /// </summary>
    /// <param name="logItems">logItems</param>
    /// <param name="logFilter">logFilter</param>
    /// <returns>IDictionary&lt;ILogItem, IList&lt;ILogData&gt;&gt;</returns>
    private IDictionary<ILogItem, IList<ILogData>> GetLogData(IEnumerable<ILogItem> logItems,
                                                              ILogFilter logFilter)
    {
      IDictionary<ILogItem, IList<ILogData>> result;
      lock (StorageInstance)
      {
        // Both ends of the filter range are inclusive.
        var whereExpression = WhereExpression.Where("TimeStamp").IsGreaterThanOrEqualTo(logFilter.From)
                                             .And("TimeStamp").IsLessThanOrEqualTo(logFilter.To);

        if (logFilter.MaxNumberOfValues > 0 && StorageInstance.Query.MultipleSelectFactor > 0)
        {
          var entries = StorageInstance.Query.Count(DatabaseTableName, whereExpression);

          // Switches to interval sampling when too many rows match. Example: factor 2,
          // MaxNumberOfValues 100, 500 matching rows, so 500 / 2 = 250 exceeds 100 and interval
          // mode is chosen.
          if (logFilter.MaxNumberOfValues < entries / StorageInstance.Query.MultipleSelectFactor)
            return GetLogDataInterval(logItems, logFilter);
        }

        var orderBy = new[] { new SortColumn("TimeStamp", ListSortDirection.Descending) };
        var selectColumns = GetSelectColumns(logItems);
        try
        {
          var logDataFactory = new LogEntryFactory(logItems, logFilter);
          // Stays 0 for any trigger other than Interval.
          var rowLimit = 0;
          if (_dataLogger.LogTrigger == LogTriggerType.Interval)
          {
            // Derives how many rows the window can hold at the logging rate. Example: LogInterval
            // 500 ms gives 2 samples per second; a 60 s window gives a row limit of 120.
            var samplesPerSecond = 1000d / _dataLogger.LogInterval.TotalMilliseconds;
            var totalTimeInWindow = logFilter.To - logFilter.From;
            rowLimit = (int)(totalTimeInWindow.TotalSeconds * samplesPerSecond);
          }

          // Newest rows come first, and the factory turns the reader rows into the per-item
          // result.
          result = StorageInstance.Query.Select(logDataFactory.AddFromDataReader, DatabaseTableName, whereExpression, selectColumns, rowLimit, orderBy);
        }
        catch (StorageReaderException e)
        {
          Logger.Error(e.Message, e);
          result = new Dictionary<ILogItem, IList<ILogData>>();
        }
      }

      return result;
    }

    private IDictionary<ILogItem, IList<ILogData>> GetLogDataInterval(IEnumerable<ILogItem> logItems,
                                                                      ILogFilter logFilter)
    {
      // The filter is not passed on because each interval query applies its own time window.
      var logDataFactory = new LogEntryFactory(logItems, null);
      var numberOfIntervals = logFilter.MaxNumberOfValues;
      var totalTimeInWindow = logFilter.To - logFilter.From;
      // Whole seconds of the window split evenly, with the remainder dropped. Example: a 3600 s
      // window and 100 values give 36 s per interval.
      var secondsPerInterval = Convert.ToInt64(totalTimeInWindow.TotalSeconds) / numberOfIntervals;
      var before = logFilter.To;
      var after = before.AddSeconds(-secondsPerInterval);
      // Ordering by Id descending with a limit of 1 makes each window contribute its highest-Id
      // row.
      var orderBy = new[] { new SortColumn("Id", ListSortDirection.Descending) };

      for (var i = 0; i < numberOfIntervals; i++)
      {
        var whereExpression = WhereExpression.Where("TimeStamp").IsLessThanOrEqualTo(before)
                                             .And("TimeStamp").IsGreaterThanOrEqualTo(after);
        try
        {
          // The return value is ignored; the rows build up inside the factory and are read from
          // LogDataByLogItem at the end.
          StorageInstance.Query.Select(logDataFactory.AddFromDataReader, DatabaseTableName, whereExpression, null, 1, orderBy);
        }
        catch (StorageReaderException e)
        {
          Logger.Error(e.Message, e);
          // One failed window discards everything collected so far and returns an empty result.
          return new Dictionary<ILogItem, IList<ILogData>>();
        }

        // Steps back one second so adjacent windows don't share a boundary. Example: with 36 s
        // intervals the first window is To-36 s to To, the second To-73 s to To-37 s.
        before = after.AddSeconds(-1);
        after = before.AddSeconds(-secondsPerInterval);
      }

      return logDataFactory.LogDataByLogItem;
    }

    private IDictionary<ILogItem, IList<ILogData>> GetLogDataBeforeTime(IEnumerable<ILogItem> logItems, DateTime timeFrom, int count)
    {
      // Strictly before timeFrom, so a row stamped exactly at timeFrom is excluded; with
      // newest-first ordering, count limits the result to the rows just before it.
      var whereExpression = WhereExpression.Where("TimeStamp").IsLessThan(timeFrom);
      var orderBy = new[] { new SortColumn("TimeStamp", ListSortDirection.Descending) };

      var selectColumns = GetSelectColumns(logItems);
      IDictionary<ILogItem, IList<ILogData>> result;
      lock (StorageInstance)
      {
        try
        {
          var logDataFactory = new LogEntryFactory(logItems, null);
          result = StorageInstance.Query.Select(logDataFactory.AddFromDataReader, DatabaseTableName, whereExpression, selectColumns, count, orderBy);
        }
        catch (StorageReaderException e)
        {
          Logger.Error(e.Message, e);
          result = new Dictionary<ILogItem, IList<ILogData>>();
        }
      }
      return result;
    }

    private static string[] GetSelectColumns(IEnumerable<ILogItem> logItems)
    {
      // TimeStamp and Id always lead; item names follow in first-seen order, each only once.
      var selectColumns = new List<string> { "TimeStamp", "Id" };
      selectColumns.AddRange(logItems.Select(item => item.Name).Distinct());
      return selectColumns.ToArray();
    }

    #endregion
  }
}
