/*
 * Keeps alarm item entries in memory, keyed by each entry's PrimaryKey, and writes changed entries
 * back to a storage obtained from the storage cache service. LoadItems must run first. It fetches
 * the storage, reads every row of DisabledAlarmItemTable into entries, registers each one through
 * DoAdd, counts those with IsEnabled false and then raises DataLoaded. DoAdd hooks each entry's
 * PropertyChanged, so a change to IsEnabled triggers DoPersistToStorage while
 * AutomaticallyPersistToStorage is true. That call updates all dirty entries in one Update and
 * then clears their dirty flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using log4net;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmItemRepository : Dictionary<object, IAlarmItemEntry>, IAlarmItemRepository
	{
		#region Constants
		internal const string DisabledAlarmItemTableName = "DisabledAlarmItemTable";
		#endregion


		#region Fields

		/// <summary>
		/// Resolved lazily, so the service is looked up only when LoadItems reads Value.
		/// </summary>
		readonly ILazy<IStorageCacheService> _StorageCacheService;
		/// <summary>
		/// Null until LoadItems runs, and DoPersistToStorage dereferences it, so no persist may
		/// happen before a load.
		/// </summary>
		private IStorage _Storage;
		/// <summary>
		/// Counted once during LoadItems; later IsEnabled changes do not adjust it.
		/// </summary>
		private int _NumberOfDisabledAlarms;
		private bool _Loaded;
		private bool _AutomaticallyPersistToStorage;
        private EventHandler _DataLoadedEvent;

        private static readonly ILog _Log = LogManager.GetLogger(typeof(AlarmItemRepository));

		#endregion

		#region Constructors
		internal AlarmItemRepository() : this(ServiceContainerCF.GetServiceLazy<IStorageCacheService>())
		{
		}

		internal AlarmItemRepository(ILazy<IStorageCacheService> storageCacheService)
		{
			_Loaded = false;
			_AutomaticallyPersistToStorage = true;
			_StorageCacheService = storageCacheService;
		}

		void AlarmItemValueChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property names are ignored here and cause no write.
			if (e.PropertyName == "IsEnabled")
			{
				if (_AutomaticallyPersistToStorage)
					DoPersistToStorage();
			}
		}

		#endregion


		#region Methods

		internal void LoadItems()
		{
			_Storage = _StorageCacheService.Value.GetStorage("AlarmManagementAlarmItemStorage");

			_NumberOfDisabledAlarms = 0;
			foreach (IAlarmItemEntry item in FetchAllDisabledAlarmItemsFromDb())
			{
				// Dictionary.Add throws ArgumentException when two rows share a PrimaryKey, which
				// ends the load before Loaded is set and DataLoaded is raised.
				DoAdd(item);

				if (item.IsEnabled == false) _NumberOfDisabledAlarms++;
			}

			// Loaded is set before subscribers are notified, so handlers already see the
			// repository as loaded.
			_Loaded = true;
			if (_DataLoadedEvent != null) _DataLoadedEvent(this, EventArgs.Empty);
		}

		private IEnumerable<IAlarmItemEntry> FetchAllDisabledAlarmItemsFromDb()
		{
			// A missing table yields an empty list, so the load adds nothing and the count stays
			// zero.
			if (_Storage.Scheme.TableExists(DisabledAlarmItemTableName))
			{
				IEnumerable<IAlarmItemEntry> data =_Storage.Query.Select<IEnumerable<IAlarmItemEntry>>(
                    FetchAllDisabledAlarmItemsFromDbCallback, DisabledAlarmItemTableName);
				return data;
			}

			return new List<IAlarmItemEntry>();
		}

		private IEnumerable<IAlarmItemEntry> FetchAllDisabledAlarmItemsFromDbCallback(IDataReader reader)
		{
            List<IAlarmItemEntry> data = new List<IAlarmItemEntry>();

            // Each row is built in its own try, so a row that fails to convert is logged and
            // skipped while the remaining rows are still read.
            while (reader.Read())
            {
                try
                {
                    data.Add((IAlarmItemEntry)new AlarmItemEntry(reader));
                    _Log.Debug("Alarm Load Name RIFS Here");
                }
                catch (Exception ex)
                {
                    _Log.Error("Storage Error", ex);
                }
            }
            return data;
		}


		private void DoPersistToStorage()
		{
			// Turned into a list so Update receives a fixed set of the entries that are dirty at
			// this moment.
			List<IStorableItem> changedItems = Values.Where(item => item.IsDirty == true).Cast<IStorableItem>().ToList();
			_Storage.Query.Update(changedItems, true);

			// Flags are cleared only after Update returns; if Update throws, the entries stay
			// dirty and are included in the next persist.
			foreach (IAlarmItemEntry item in this.Values.Where(item => item.IsDirty == true))
				item.IsDirty = false;

		}


		private void DoAdd(IAlarmItemEntry item)
		{
			item.PropertyChanged += new PropertyChangedEventHandler(AlarmItemValueChanged);
			this.Add(item.PrimaryKey, item);
		}

        #endregion

        #region IAlarmItemRepository members

        bool IAlarmItemRepository.Loaded
        {
            get { return _Loaded; }
            // Writable through the interface, so callers can change the loaded flag without
            // calling LoadItems.
            set { _Loaded = value; }
        }

        bool IAlarmItemRepository.AutomaticallyPersistToStorage
        {
            get { return _AutomaticallyPersistToStorage; }
            set { _AutomaticallyPersistToStorage = value; }
        }

        int IAlarmItemRepository.NumberOfDisabledAlarms
        {
            get { return _NumberOfDisabledAlarms; }
        }

        void IAlarmItemRepository.PersistToStorage()
        {
            DoPersistToStorage();
        }

        void IAlarmItemRepository.Add(IAlarmItemEntry item)
        {
            DoAdd(item);
        }

        #endregion

        public event EventHandler DataLoaded
        {
            // Subscribes without a lock: the handler is combined with the delegate just read and
            // stored only if the field still holds that delegate; if another thread changed it,
            // CompareExchange returns the newer value and the loop retries with it.
            add
            {
                EventHandler eventHandler;
                EventHandler newEventHandler = _DataLoadedEvent;
                do
                {
                    eventHandler = newEventHandler;
                    EventHandler combinedEventHandler = (EventHandler)Delegate.Combine(eventHandler, value);
                    newEventHandler = Interlocked.CompareExchange(ref _DataLoadedEvent, combinedEventHandler, eventHandler);
                }
                while (newEventHandler != eventHandler);
            }
            // Same retry loop as add, but with Delegate.Remove; removing a handler that was never
            // added leaves the field unchanged.
            remove
            {
                EventHandler eventHandler;
                EventHandler newEventHandler = _DataLoadedEvent;
                do
                {
                    eventHandler = newEventHandler;
                    EventHandler remainingEventHandler = (EventHandler)Delegate.Remove(eventHandler, value);
                    newEventHandler = Interlocked.CompareExchange(ref _DataLoadedEvent, remainingEventHandler, eventHandler);
                }
                while (newEventHandler != eventHandler);
            }
        }
    }
}
