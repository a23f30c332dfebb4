/*
 * Keeps alarm distribution records in one named table of the "AlarmStorage" storage, which is
 * fetched lazily from the service container, and reads back the rows still marked for
 * distribution. Saves and deletes go through the storage's enqueued-operations interface with
 * EnqueueAsync, so the write is queued rather than done inside the call. At construction, and
 * before a save at most once every 60 seconds, the table is trimmed to MaxStoredItems. Trimming
 * sorts all rows with AlarmSorterPriority and deletes the surplus from the front of that order. A
 * flag stops a new trim while a queued trim delete is still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Alarm;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Alarm;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon
{
    public class AlarmDistributorStorage : IAlarmDistributorStorage
    {
        private readonly string _tableName;
        private int _maxStoredItems;
        private IStorage _storage;

        /// <summary>
        /// Starting at DateTime.MinValue makes the first TestForDatabaseTirm call pass its
        /// 60-second check.
        /// </summary>
        DateTime _lastTest = DateTime.MinValue;

        private static readonly ILog Log = LogManager.GetLogger(typeof(AlarmDistributorStorage));

        string IAlarmDistributorStorage.TableName
        {
            get { return _tableName; }
        }

        int IAlarmDistributorStorage.PortNumber
        {
            get { return _portNumber; }
            set { _portNumber = value; }
        }

        int IAlarmDistributorStorage.MaxStoredItems
        {
            get { return _maxStoredItems; }
            set { _maxStoredItems = value; }
        }

        /// <summary>
        /// Set when a trim delete is queued and cleared by that operation's completion callback, so
        /// CheckForTrimTable cannot queue a second delete of the same rows meanwhile.
        /// </summary>
        bool _trimTable;
        private int _portNumber;

        public AlarmDistributorStorage(string tableName, int maxStoredItems = 10000)
        {
            _tableName = tableName;
            _maxStoredItems = maxStoredItems;
            _lastTest = DateTime.MinValue;
            CheckForTrimTable();
        }

        /// <summary>
        /// If the cache service is absent, _storage stays null and resolution is retried on the
        /// next access, so every public method checks for null before using storage.
        /// </summary>
        private IStorage Storage
        {
            get
            {
                if (_storage != null) return _storage;
                var storageService = ServiceContainerCF.GetServiceSafe<IStorageCacheService>();
                if (storageService != null)
                    _storage = storageService.GetStorage("AlarmStorage");
                return _storage;
            }
        }

        /// <summary>
        /// Reads the _storage field directly, so it depends on Storage having been resolved first;
        /// each caller checks Storage or TableExists before reaching it.
        /// </summary>
        private IEnqueuedStorageOperations TransferAlarmQueue { get { return (IEnqueuedStorageOperations)_storage; } }

        void IAlarmDistributorStorage.DeleteItem(AlarmDistributorStorageItem alarmDistributorStorageItem)
        {
            if (!TableExists())
                return;
            // The item is rebuilt from the event, marked as not to be distributed, and given the
            // event's GuiId before the delete is queued.
            var item = AlarmDistributorHelper.CreateTransferAlarmStorableItem(alarmDistributorStorageItem.AlarmMessageEvent, _tableName);
            item.ToBeDistributed = false;
            item.GuiId = alarmDistributorStorageItem.AlarmMessageEvent.GuiId;
            DeleteAlarm(item);
        }

        void IAlarmDistributorStorage.DeleteItem(ITransferAlarmStorableItem transferAlarmStorable)
        {
            if (!TableExists())
                return;
            DeleteAlarm(transferAlarmStorable);
        }

        void IAlarmDistributorStorage.SaveItem(AlarmDistributorStorageItem item)
        {
            if (Storage == null)
                return;
            var alarm = AlarmDistributorHelper.CreateTransferAlarmStorableItem(item.AlarmMessageEvent, _tableName);

            // Only the IP address is stored with the alarm; on read the port comes from the
            // current PortNumber value instead.
            alarm.IPAddress = item.IPNumber;
            SaveAlarmStorableObject(alarm);
        }

        void IAlarmDistributorStorage.SaveItem(ITransferAlarmStorableItem transferAlarmStorable)
        {
            if (Storage == null)
                return;
            SaveAlarmStorableObject(transferAlarmStorable);
        }

        IEnumerable<AlarmDistributorStorageItem> IAlarmDistributorStorage.GetItemsToBeDistributed()
        {
            var result = new List<AlarmDistributorStorageItem>();
            if (!TableExists())
                return result;
            try
            {
                // The whole table is read and filtered on ToBeDistributed in memory; a
                // StorageReaderException is logged and not rethrown.
                result.AddRange(Storage.Query.Select(TransferAlarmStorableItem.Create, _tableName)
                    .Where(a => a.ToBeDistributed)
                    .Select(CreateAlarmDistributorStorageItem));
            }
            catch (StorageReaderException ex)
            {
                Log.Error(ex.Message, ex);
            }
            return result;
        }

        IEnumerable<ITransferAlarmStorableItem> IAlarmDistributorStorage.GetTransferAlarmStorableItems()
        {
            if (!TableExists())
                return new List<ITransferAlarmStorableItem>();
            // There is no exception handling here, so read failures reach the caller.
            return Storage.Query.Select(TransferAlarmStorableItem.Create, _tableName).Cast<ITransferAlarmStorableItem>();
        }

        private AlarmDistributorStorageItem CreateAlarmDistributorStorageItem(TransferAlarmStorableItem a)
        {
            return AlarmDistributorStorageItem(a, _portNumber);
        }

        private AlarmDistributorStorageItem AlarmDistributorStorageItem(TransferAlarmStorableItem transferAlarmStorableItem, int ipPort)
        {
            var alarm = AlarmDistributorHelper.CreateTransferAlarmEvent(transferAlarmStorableItem);
            return new AlarmDistributorStorageItem
            {
                AlarmMessageEvent = alarm,
                IPNumber = transferAlarmStorableItem.IPAddress,
                PortNumber = ipPort
            };
        }

        /// <summary>
        /// Example: with the last test at t=0 s, a call at t=59 s returns false, and a call at t=60
        /// s returns true and moves the last test to 60 s.
        /// </summary>
        private bool TestForDatabaseTirm()
        {
            var timeSinceFirstConnectionFailure = DateTime.UtcNow.Subtract(_lastTest);
            var shouldTestForTrim = timeSinceFirstConnectionFailure.TotalSeconds >= 60;
            if (!shouldTestForTrim)
                return false;
            _lastTest = DateTime.UtcNow;
            return true;
        }

        private void SaveAlarmStorableObject(ITransferAlarmStorableItem item)
        {
            // The trim check runs before the insert is queued.
            if (TestForDatabaseTirm())
                CheckForTrimTable();
            TransferAlarmQueue.EnqueueAsync(q => q.Insert(item));
        }

        private void CheckForTrimTable()
        {
            if (_trimTable)
                return;
            if (Storage == null)
                return;
            if (!TableExists())
                return;
            // The full table is loaded only to count and sort it.
            var items = Storage.Query.Select(TransferAlarmStorableItem.Create, _tableName).Cast<IAlarmEventBase>().
                ToList();
            var itemsCount = items.Count;
            if (itemsCount <= _maxStoredItems)
                return;
            _trimTable = true;
            items.Sort(AlarmSorterPriority.Instance);
            // Example: 10,250 rows with a maximum of 10,000 give difference 250, so indices 0 to
            // 249 of the sorted list, the first 250 in AlarmSorterPriority order, are deleted.
            var difference = itemsCount - _maxStoredItems;
            var low = 0;
            var high = difference - 1;
            var deletableItems = new List<IStorableItem>();
            for (var i = low; i <= high; i++)
            {
                // Rows come from TransferAlarmStorableItem.Create, and TableName is set so the
                // delete targets this table.
                var transferAlarmStorableItem = items[i] as TransferAlarmStorableItem;
                transferAlarmStorableItem.TableName = _tableName;
                deletableItems.Add(transferAlarmStorableItem);
            }
            Log.WarnFormat("TrimAlarmStorage {0} -> {1} truncated to {2} -> {3}", itemsCount, _tableName, _maxStoredItems,
                difference);
            // The second callback resets the flag once the queued delete is handled, allowing
            // later trims.
            TransferAlarmQueue.EnqueueAsync(q => q.Delete(deletableItems.ToArray()), () => _trimTable = false);
        }

        private void DeleteAlarm(ITransferAlarmStorableItem item)
        {
            TransferAlarmQueue.EnqueueAsync(q => q.Delete(item));
        }

        private bool TableExists()
        {
            // Reads and deletes stop here when the table is missing, while saves check only that
            // storage exists.
            return Storage != null && Storage.Scheme.TableExists(_tableName);
        }
    }
}
