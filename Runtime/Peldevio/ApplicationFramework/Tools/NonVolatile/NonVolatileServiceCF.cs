using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.NonVolatile;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;

namespace Peldevio.ApplicationFramework.Tools.NonVolatile
{
    // <summary>
    // Nicht Fluechtige Daten Service
    // </summary>
    public class NonVolatileServiceCF : DatabaseBackupService, INonVolatileService, IDisposable
    {
        // ReSharper disable once InconsistentNaming
        private static readonly ILog log = LogManager.GetLogger(typeof(NonVolatileServiceCF));

        private enum OperationKind
        {
            None,
            Insert,
            Update,
            DeleteAll
        }

        private class PendingOperation
        {
            private readonly OperationKind m_Type;
            private readonly string m_DataItem;

            public PendingOperation(OperationKind type, string dataItem = null)
            {
                m_Type = type;
                m_DataItem = dataItem;
            }

            public OperationKind Kind => m_Type;

            public string DataItemName => m_DataItem;
        }

        #region constants

        private const int LOOPINTERVAL_VOLATILE = 10;   // 10ms
        private const int LOOPINTERVAL_MEMORY = 1000;   // 1000ms
        private const int LOOPINTERVAL_DEFAULT = 10000; // 10000ms

        #endregion

        private const string STORAGE_SCHEME = "NonVolatile";

        private readonly object m_StorageLock = new object();

        #region fields

        /// <summary>
        /// cache
        /// </summary>
        private readonly Dictionary<string, INonVolatileStorableItem> m_NonVolatileDataItemsCache;

        /// <summary>
        /// storage
        /// </summary>
        private IStorage m_Storage;

        /// <summary>
        /// If DataItems have been connected
        /// </summary>
        private bool m_DataItemsConnected;

        /// <summary>
        /// The list of created data item changed event handlers
        /// </summary>
        private readonly List<string> m_CreatedList;

        /// <summary>
        /// The list of updated data item changed event handlers
        /// </summary>
        private readonly List<string> m_UpdateList;

        /// <summary>
        /// The queue of cache changes
        /// </summary>
        private readonly Queue<PendingOperation> m_StorageLoopActions;

        /// <summary>
        /// Service disposed
        /// </summary>
        private bool m_IsDisposed;

        /// <summary>
        /// Worker thread
        /// </summary>
        private Thread m_WorkerThread;

        /// <summary>
        /// Rescan event
        /// </summary>
        private readonly ManualResetEvent m_RescanEvent;

        #endregion

        #region constructors

        /// <summary>
        /// <see cref="NonVolatileServiceCF"/>-ctor
        /// </summary>
        public NonVolatileServiceCF()
        {
            m_NonVolatileDataItemsCache = new Dictionary<string, INonVolatileStorableItem>();
            m_CreatedList = new List<string>();
            m_RescanEvent = new ManualResetEvent(false);
            m_StorageLoopActions = new Queue<PendingOperation>();
            m_UpdateList = new List<string>();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Start the woker thread
        /// </summary>
        private void StartWorkerThread()
        {
            m_WorkerThread = new Thread(WorkerThread)
                                 {
                                     IsBackground = true,
                                     Name = "NonVolile"
                                 };

            m_WorkerThread.Start();
        }

        /// <summary>
        /// Notify the save queue service
        /// </summary>
        private void Stop()
        {
            m_IsDisposed = true;

            if (m_RescanEvent != null)
            {
                m_RescanEvent.Set();
            }
        }

        // ReSharper disable once RedundantNameQualifier
        protected override IStorage Storage
        {
            // ReSharper disable once RedundantNameQualifier
            get
            {
                if (m_Storage == null)
                {
                    m_Storage = StorageCacheService.GetStorage(STORAGE_SCHEME);
                    CreateStorage();
                }

                return m_Storage;
            }
        }

        /// <summary>
        /// Check if storage has table
        /// </summary>
        /// <returns>table exists</returns>
        private bool StorageHasTable()
        {
            // ReSharper disable once RedundantNameQualifier
            if (StorageCacheService.GetStorage(STORAGE_SCHEME) is IStorage storage)
            {
                if (storage.Exists())
                {
                    // ReSharper disable once RedundantNameQualifier
                    return storage.Scheme.TableExists(NonVolatileStorableItem.StorageTableName);
                }
            }

            return false;
        }

        // ReSharper disable once RedundantNameQualifier
        protected override IEnqueuedStorageOperations EnqueuedStorageOperations => this.Storage as IEnqueuedStorageOperations;

        /// <summary>
        /// Is the storage flushed intervaly
        /// </summary>
        private bool IsFlushedIntervaly
        {
            get
            {
                // ReSharper disable once RedundantNameQualifier
                if (this.Storage is ILocallyHostedStorage storage)
                {
                    return storage.FlushInterval > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Add the changes to cache change queue
        /// </summary>
        /// <param name="action">Data item</param>
        private void AddChange(PendingOperation action)
        {
            lock (m_StorageLoopActions)
            {
                m_StorageLoopActions.Enqueue(action);
            }
        }

        /// <summary>
        /// Worker thread
        /// </summary>
        private void WorkerThread()
        {
            PendingOperation action;

            // ReSharper disable once RedundantNameQualifier
            int scanInterval = IsFlushedIntervaly ? LOOPINTERVAL_MEMORY : LOOPINTERVAL_DEFAULT;

            var stopping = false;

            while (!stopping)
            {
                // Read before the queue is taken: the changes queued before Dispose are still written in this last round
                stopping = m_IsDisposed;

                if (!stopping && m_RescanEvent.WaitOne(scanInterval, false))
                {
                    stopping = m_IsDisposed;

                    m_RescanEvent.Reset();
                }

                Queue<PendingOperation> queue;

                lock (m_StorageLoopActions)
                {
                    if (!m_StorageLoopActions.Any())
                    {
                        m_StorageLoopActions.TrimExcess();
                        continue;
                    }

                    queue = new Queue<PendingOperation>(m_StorageLoopActions);
                    m_StorageLoopActions.Clear();
                }

                while (queue.Any())
                {
                    action = queue.Dequeue();

                    switch (action.Kind)
                    {
                        case OperationKind.DeleteAll:
                            DeleteAllValuesInStorage();
                            break;
                        case OperationKind.Insert:
                            FlushStorage(OperationKind.Insert);
                            m_CreatedList.Add(action.DataItemName);
                            break;
                        case OperationKind.Update:
                            FlushStorage(OperationKind.Update);
                            m_UpdateList.Add(action.DataItemName);
                            break;
                    }
                }

                FlushStorage(OperationKind.None);
            }
        }

        private void FlushStorage(OperationKind type)
        {
            if (type != OperationKind.Insert)
            {
                FlushInsertList(OperationKind.Insert, m_CreatedList);
                m_CreatedList.Clear();
            }

            if (type != OperationKind.Update)
            {
                FlushInsertList(OperationKind.Update, m_UpdateList);
                m_UpdateList.Clear();
            }
        }

        /// <summary>
        /// Flush the storage using enquued storage operations.
        /// Write 10 items per batch action in the queue.
        /// </summary>
        /// <param name="type">flush type</param>
        /// <param name="dataItemsList">Data items list</param>
        private void FlushInsertList(OperationKind type, IEnumerable<string> dataItemsList)
        {
            if (dataItemsList != null && !dataItemsList.Any())
            {
                return;
            }

            // Clone the items and there values so we work with a snapshot
            var nonVolatileStorableItemsClone = GetSnapshot(dataItemsList);

            var itemsTotalCount = nonVolatileStorableItemsClone.Count;

            for (int itemsCounter = 0; itemsCounter < itemsTotalCount;)
            {
                var nonVolatileStorableItemsBatch = new List<IStorableItem>(10);

                for (int batchCounter = 0; (batchCounter < 10) && (itemsCounter < itemsTotalCount); itemsCounter++, batchCounter++)
                {
                    nonVolatileStorableItemsBatch.Add(nonVolatileStorableItemsClone[itemsCounter]);
                }

                if (type == OperationKind.Insert)
                {
                    EnqueuedStorageOperations.EnqueueAsync(query =>
                    {
                        query.Insert(nonVolatileStorableItemsBatch.ToArray());
                    });
                }
                else
                {
                    EnqueuedStorageOperations.EnqueueAsync(query => { query.Update(nonVolatileStorableItemsBatch, true); });
                }
            }
        }

        /// <summary>
        /// Writes a snapshot of data items and their values into a list
        /// Though the values could change in the data items after the snapshot is taken,
        /// they are guaranteed to be the same throughout the lifetime of the snapshot.
        /// </summary>
        /// <param name="dataItemsList">RDataItems list</param>
        /// <returns>list of stored data items</returns>
        private List<IStorableItem> GetSnapshot(IEnumerable<string> dataItemsList)
        {
            INonVolatileStorableItem nonVolatileStorableItemTemp;
            var itemsNeedsUpdate = new Dictionary<string, IStorableItem>();

            lock (m_StorageLock)
            {
                foreach (string dataItemReference in dataItemsList)
                {
                    if (m_NonVolatileDataItemsCache.TryGetValue(dataItemReference, out nonVolatileStorableItemTemp))
                    {
                        // skip items that are already part of the snapshot
                        if (itemsNeedsUpdate.ContainsKey(dataItemReference))
                        {
                            continue;
                        }

                        // clone the item into a new datatype
                        itemsNeedsUpdate.Add(dataItemReference, new NonVolatileStorableItem(nonVolatileStorableItemTemp));
                    }
                }
            }

            return itemsNeedsUpdate.Values.ToList();
        }

        /// <summary>
        /// Create the nono volatile storage
        /// </summary>
        protected virtual void CreateStorage()
        {
            var item = new NonVolatileStorableItem(string.Empty, typeof(int).Name, int.MaxValue.ToString());

            // ReSharper disable once RedundantNameQualifier
            this.Storage.Scheme.EnsureTable(item);
        }

        /// <summary>
        /// Returns a storable item including its value
        /// </summary>
        /// <param name="dataItem">Data item</param>
        /// <param name="dataType">Data type</param>
        /// <returns>Storable item</returns>
        protected virtual INonVolatileStorableItem GetStorableItem(string dataItem, Type dataType)
        {
            INonVolatileStorableItem storableItem;
            INonVolatileStorableItem storableItemResult;

            lock (m_StorageLock)
            {
                // check if item was already loaded

                if (m_NonVolatileDataItemsCache.TryGetValue(dataItem, out storableItem))
                {
                    storableItemResult = new NonVolatileStorableItem(storableItem);
                }
                else
                {
                    // load it from the database

                    var whereExpression = WhereExpression.Where(NonVolatileStorableItem.TagColumnName).IsEqualTo(dataItem);

                    try
                    {
                        // ReSharper disable once RedundantNameQualifier
                        var storableItemsResult = this.Storage.Query.Select(NonVolatileStorableItem.Create, NonVolatileStorableItem.StorageTableName, whereExpression).ToList();

                        switch (storableItemsResult.Count)
                        {
                            // item is not available
                            case 0:
                                storableItemResult = null;
                                break;
                            // load it
                            default:
                                storableItem = storableItemsResult[0];

                                // check if the new item has the same type as the old on
                                if (storableItem.DataTypeName != dataType.Name)
                                {
                                    storableItemResult = null;
                                }
                                else
                                {
                                    // if item is available add it also to the dictionary
                                    m_NonVolatileDataItemsCache.Add(dataItem, storableItem);

                                    storableItemResult = new NonVolatileStorableItem(storableItem);
                                }

                                break;
                        }
                    }
                    catch (StorageReaderException exception)
                    {
                        log.Error(exception.Message, exception);
                        storableItemResult = null;
                    }
                }
            }

            return storableItemResult;
        }

        /// <summary>
        /// Saves the value
        /// </summary>
        /// <param name="dataItem">DataItem</param>
        /// <param name="dataType">DataType</param>
        /// <param name="value">Value</param>
        protected virtual void SaveDataItemValue(string dataItem, Type dataType, VariantValue value)
        {
            InitDataStorage();

            string valueString = ((IConvertible)value).ToString(CultureInfo.InvariantCulture);

            INonVolatileStorableItem storableItem = GetStorableItem(dataItem, dataType);

            lock (m_StorageLock)
            {
                if (storableItem == null)
                {
                    storableItem = new NonVolatileStorableItem(dataItem, dataType.Name, valueString);

                    m_NonVolatileDataItemsCache.Add(dataItem, storableItem);
                    AddChange(new PendingOperation(OperationKind.Insert, dataItem));
                }
                else
                {
                    // Update only if something changes
                    if ((storableItem.Value != valueString) || (storableItem.DataTypeName != dataType.Name))
                    {
                        storableItem.Value = valueString;
                        storableItem.DataTypeName = dataType.Name;

                        m_NonVolatileDataItemsCache[dataItem] = storableItem;

                        AddChange(new PendingOperation(OperationKind.Update, dataItem));
                    }
                }
            }
        }

        /// <summary>
        /// Load the value from data item
        /// </summary>
        /// <param name="dataItem">Data item</param>
        /// <param name="dataType">Data type</param>
        /// <returns>
        /// Value as object type store in a VariantValue
        /// If something went wrong result will be <c>null</c>
        /// </returns>
        protected virtual VariantValue LoadDataItemValue(string dataItem, Type dataType)
        {
            // get storable item

            INonVolatileStorableItem storableItem = GetStorableItem(dataItem, dataType);

            // no item or type to load the value exist
#pragma warning disable 1717
            // ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
            // ReSharper disable once PossibleUnintendedReferenceComparison
            if ((dataType.Name != storableItem?.DataTypeName) || (storableItem == null))
#pragma warning restore 1717
            {
                return null;
            }

            try
            {
                return new VariantValue(((IConvertible)new VariantValue(storableItem.Value)).ToType(Type.GetType(dataType.FullName), CultureInfo.InvariantCulture));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void InitDataStorage()
        {
            if (m_DataItemsConnected)
            {
                return;
            }

            lock (m_StorageLock)
            {
                if (m_DataItemsConnected)
                {
                    return;
                }

                var nodeAccessEnabledService = ServiceContainerCF.GetService<IOpcClientServiceCF>();

                if ((nodeAccessEnabledService?.GlobalController == null))
                {
                    return;
                }

                m_DataItemsConnected = true;

                if (!StorageHasTable())
                {
                    // no table for non volatile data items
                    return;
                }

                // Loading the storable items
                var nonVolatileStorageData = this.Storage.Query.Select(NonVolatileStorableItem.Create, NonVolatileStorableItem.StorageTableName).ToList();

                if (!nonVolatileStorageData.Any())
                {
                    return;
                }

                var invalidStorables = new List<INonVolatileStorableItem>();

                var nonVolatileDataItems = nodeAccessEnabledService.GlobalController.NonVolatileDataItems.ToList();

                if (nonVolatileDataItems.Any())
                {
                    var validStorables = new List<INonVolatileStorableItem>();

                    // get those items that exist in the DataItemDict
                    foreach (var dataItem in nonVolatileDataItems)
                    {
                        var dType = BEDATATYPEConverter.ConvertFromBEDATATYPE(dataItem.GlobalDataTypeOrDataTypeIfDefault);

                        var storableItem =
                            nonVolatileStorageData.FirstOrDefault(x => x.DataItem == dataItem.Name && x.DataTypeName == dType.Name);

                        if (storableItem == null)
                        {
                            continue;
                        }

                        validStorables.Add(storableItem);
                    }

                    // collect all the non volatile storable items that are not connected in plc
                    foreach (var invalidItem in nonVolatileStorageData)
                    {
                        var storableItemFromCache = validStorables.FirstOrDefault(x => x.DataItem == invalidItem.DataItem);

                        if (storableItemFromCache != null)
                        {
                            continue;
                        }

                        invalidStorables.Add(invalidItem);
                    }
                }
                else
                {
                    invalidStorables = nonVolatileStorageData;
                }

                if (!invalidStorables.Any())
                {
                    return;
                }

                this.Storage.Query.Delete(invalidStorables.Cast<IStorableItem>().ToArray());

                m_NonVolatileDataItemsCache.Clear();
            }
        }

        /// <summary>
        /// delete all values
        /// </summary>
        protected virtual void DeleteAllValues()
        {
            AddChange(new PendingOperation(OperationKind.DeleteAll));
            m_RescanEvent.Set();
        }

        /// <summary>
        /// delete all values in storage
        /// </summary>
        protected virtual void DeleteAllValuesInStorage()
        {
            lock (m_StorageLock)
            {
                // ReSharper disable once RedundantNameQualifier
                this.Storage.Scheme.RemoveTable(NonVolatileStorableItem.StorageTableName);
                m_NonVolatileDataItemsCache.Clear();

                CreateStorage();
            }

            ShowMessageBoxAndWaitForOk();
        }

        /// <summary>
        /// Show a message box and wait for user feedback until returning
        /// </summary>
        private void ShowMessageBoxAndWaitForOk()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(ShowMessageBoxAndWaitForOk);
                return;
            }

            MessageBox.Show(TextsCF.NonVolatileValuesCleared.GetTranslation(), TextsCF.NonVolatileValuesClearedHeader.GetTranslation(), true);
        }

        /// <summary>
        /// connect to the data item event
        /// </summary>
        protected virtual void ConnectToDataItemEvent()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            InitDataStorage();

            // ReSharper disable once PossibleNullReferenceException
            ServiceContainerCF.GetService<IOpcClientServiceCF>().GlobalController.SetValueChangedEventOnNonVolatileDataItems(OnValueChanged);
        }

        private void OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            var globalDataItem = sender as GlobalDataItem;

            if (globalDataItem == null)
            {
                return;
            }

            var type = BEDATATYPEConverter.ConvertFromBEDATATYPE(((IGlobalDataItemBase)globalDataItem).GlobalDataTypeOrDataTypeIfDefault);

            SaveDataItemValue(globalDataItem.Name, type, globalDataItem.Value);
        }

        #endregion

        #region INonVolatileService member

        void INonVolatileService.Run()
        {
            StartWorkerThread();
        }

        void INonVolatileService.CreateStorage()
        {
            CreateStorage();
        }

        void INonVolatileService.SaveDataItemValue(string reference, Type valueType, VariantValue variantValue)
        {
            SaveDataItemValue(reference, valueType, variantValue);
        }

        VariantValue INonVolatileService.LoadDataItemValue(string reference, Type type)
        {
            return LoadDataItemValue(reference, type);
        }

        void INonVolatileService.DeleteAllValues()
        {
            DeleteAllValues();
        }

        void INonVolatileService.ConnectToDataItemEvent()
        {
            ConnectToDataItemEvent();
        }

        #endregion

        #region IDisposable member

        void IDisposable.Dispose()
        {
            Stop();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
