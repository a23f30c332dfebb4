using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Tools.TrendViewer;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools3
{
    /// <summary>
    /// A data logger's entries in the storage the runtime creates: the storage cache hands out the
    /// "LoggingDriver" storage of the project's SQLite settings.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class DataLoggerStorageTests : IDisposable
    {
        private readonly string rootDirectory = Path.Combine(Path.GetTempPath(), "Yard logger " + Guid.NewGuid().ToString("N"));
        private readonly StorageCacheService storageCache;

        public DataLoggerStorageTests()
        {
            Directory.CreateDirectory(rootDirectory);
            ServiceContainerCF.Instance.Clear();

            storageCache = Start.SQLiteStorageCache(rootDirectory);
        }

        public void Dispose()
        {
            storageCache.Dispose();
            ServiceContainerCF.Instance.Clear();
            Directory.Delete(rootDirectory, true);
        }

        private static IDataLogger Logger(string name, int maxNumberOfLogItems = 100)
        {
            return new ServiceDouble<IDataLogger>()
                .On("get_Name", a => name)
                .On("get_DatabaseTableName", a => name)
                .On("get_MaxNumberOfLogItems", a => maxNumberOfLogItems)
                .On("get_LogTrigger", a => LogTriggerType.Triggered)
                .Service;
        }

        private IDataLoggerStorage CreateLoggerStorage(IDataLogger logger)
        {
            return new DataLoggerStorage(logger, new LazyWrapper<IStorageCacheService>(() => storageCache),
                new LazyWrapper<IDateTimeEditService>(() => null), null);
        }

        private static ILogEntry Entry(string logger, DateTime time, params Tuple<string, object>[] values)
        {
            ILogEntry entry = new LogEntry(logger);
            entry.Time = time;
            foreach (var value in values)
            {
                ILogValue logValue = new LogValue(value.Item1);
                logValue.Value = value.Item2;
                entry.LogData.Add(logValue);
            }
            return entry;
        }

        [Fact]
        public void LoggedEntriesAreStoredInTheLoggingDatabaseAndReadBackPerLogItem()
        {
            var loggedAt = new DateTime(2026, 3, 1, 8, 30, 0);
            var logger = Logger("Temperatures");
            var boiler = new LogItem { Name = "Boiler" };
            var outdoor = new LogItem { Name = "Outdoor" };

            IDataLoggerStorage loggerStorage = CreateLoggerStorage(logger);
            var entries = new[]
            {
                Entry("Temperatures", loggedAt, Tuple.Create("Boiler", (object)71.5), Tuple.Create("Outdoor", (object)4.0)),
                Entry("Temperatures", loggedAt.AddSeconds(10), Tuple.Create("Boiler", (object)72.0), Tuple.Create("Outdoor", (object)null)),
            };
            Assert.True(loggerStorage.EnsureTableExists(entries[0]));
            loggerStorage.SetLogEntryId(entries);
            using (var saved = new ManualResetEvent(false))
            {
                loggerStorage.SaveLogEntriesAsync(entries, () => saved.Set());
                Assert.True(saved.WaitOne(TimeSpan.FromSeconds(10)));
            }

            Assert.True(File.Exists(Path.Combine(rootDirectory, "LoggingDriver.db")));
            Assert.Equal(loggedAt.AddSeconds(10), loggerStorage.TimeOnLastStoredSample());

            // A new start reads the same database file.
            ((IStorageCacheService)storageCache).RemoveStorage("LoggingDriver");
            IDictionary<ILogItem, IList<ILogData>> logData = CreateLoggerStorage(logger).GetLogData(
                new ILogItem[] { boiler, outdoor }, new TrendLogFilter(0, loggedAt.AddMinutes(-1), loggedAt.AddMinutes(1)));

            Assert.Equal(new object[] { 71.5, 72.0 }, logData[boiler].Select(d => d.LogValue).ToArray());
            Assert.Equal(new[] { loggedAt, loggedAt.AddSeconds(10) }, logData[boiler].Select(d => d.LogTime).ToArray());
            Assert.Equal(4.0, logData[outdoor][0].LogValue);
        }

        [Fact]
        public void MoreRowsThanAskedForGiveTheLastSampleOfEachTimeSlot()
        {
            var start = new DateTime(2026, 3, 1, 8, 0, 0);
            var logger = Logger("Levels", 200);
            var tank = new LogItem { Name = "Tank" };
            IDataLoggerStorage loggerStorage = CreateLoggerStorage(logger);
            // One sample a second for two minutes: far more than two values asked for, so each half is sampled.
            var entries = Enumerable.Range(0, 120).Select(i => Entry("Levels", start.AddSeconds(i), Tuple.Create("Tank", (object)(double)i))).ToArray();
            Assert.True(loggerStorage.EnsureTableExists(entries[0]));
            loggerStorage.SetLogEntryId(entries);
            using (var saved = new ManualResetEvent(false))
            {
                loggerStorage.SaveLogEntriesAsync(entries, () => saved.Set());
                Assert.True(saved.WaitOne(TimeSpan.FromSeconds(10)));
            }

            IDictionary<ILogItem, IList<ILogData>> logData = loggerStorage.GetLogData(
                new ILogItem[] { tank }, new TrendLogFilter(0, start, start.AddSeconds(119), 2));

            Assert.Equal(new object[] { 59.0, 119.0 }, logData[tank].Select(d => d.LogValue).ToArray());
            Assert.Equal(new[] { start.AddSeconds(59), start.AddSeconds(119) }, logData[tank].Select(d => d.LogTime).ToArray());
        }
    }
}
