using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcClient.Utilities;
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    partial class DataSourceOpcBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether the driver setting is open.
        /// While the driver settings are open, the driver is not doing any communication.
        /// This may happen when the programmer is editing the driver through the designer.
        /// You can read this property and act upon it if you need to, but writing is reserved to the driver.
        /// </summary>
        public bool IsDriverSettingsOpen
        {
            get
            {
                var previousValue = m_IsDriverSettingsOpen;

                return previousValue;
            }

            private protected set
            {
                if (m_IsDriverSettingsOpen == value)
                {
                    return;
                }

                m_IsDriverSettingsOpen = value;

                if (m_IsDriverSettingsOpen)
                {
                    FireServerInfo(ServerInfoType.Error,
                        MultiLanguageCFExtension.GetTranslation(TextsCF.CommunicationErrorControllerInConfigMode));
                }
                else
                {
                    FireServerInfo(ServerInfoType.ClearErrors, MultiLanguageCFExtension.GetTranslation(TextsCF.OpcCommunicationResumed));
                }
            }
        }

        #region Properties

        /// <summary>
        /// Gets/Sets the DataSource that implementes this DataItem.
        /// This DataSource owns the DataItem and is responsible for the communication and
        /// forwading of the messages to the DataItem.
        /// </summary>
        protected virtual IDataSourceContainer DataSourceContainer
        {
            get
            {
                return m_DataSourceContainer;
            }
            set
            {
                m_DataSourceContainer = value;
            }
        }

        protected Dictionary<int, IDataItem> DataItemsDictionary
        {
            get
            {
                if (m_DataItemsDictionary == null)
                {
                    m_DataItemsDictionary = new Dictionary<int, IDataItem>(1000);
                }

                return m_DataItemsDictionary;
            }
        }

        protected object DataItemsDictionaryLock
        {
            get
            {
                return m_DataItemsDictionaryLock;
            }
        }

        protected DataItems DataItems
        {
            get
            {
                return ((DataSourceContainer)DataSourceContainer).DataItems;
            }
        }

        protected bool IsInternalVariables
        {
            get
            {
                return DataSourceContainer.IsInternalVariables;
            }
        }

        protected bool InBatchActivation
        {
            get
            {
                lock (m_BatchActivationActiveTypeLock)
                {
                    return m_batchActivationActiveCounter > 0;
                }
            }
        }

        #endregion

        #region Protected Methods

        protected DataSourceOpcBase()
        {
            m_batchActivationActive = new List<IDataItem>();
            m_batchActivationNotActive = new List<IDataItem>();

            m_DataSourceQualityReporter = new DataSourceQualityReporter();
            m_DataSourceQualityReporter.ReportBadOrUnknownQuality += DataSourceQualityReporterOnReportBadOrUnknownQuality;
        }

        /// <summary>
        /// Must be called when a value changes in the datasource.
        /// Forwards the value to the message subsystem that forwards it to the connected DataItem.
        /// </summary>
        /// <param name="values">The new values.</param>
        /// <param name="cookies">The cookies for the items whose values have changed, same cookies as created during the AddItem method.</param>
        /// <param name="qualities">The OPC qualities of the values.</param>
        /// <param name="reportUnknownQuality">Whether unknown quality should be reported.</param>
        protected void ValuesChange(object[] values, int[] cookies, short[] qualities, bool reportUnknownQuality = false)
        {
            if (values.Length == 0 || values.Length != cookies.Length || values.Length != qualities.Length)
            {
                return;
            }

            var changedDataItems = new List<IDataItem>();
            var dataQualities = new List<DataQuality>();

            for (var i = 0; i < values.Length; i++)
            {
                if (cookies[i] == 0)
                {
                    continue;
                }

                IDataItem dataItem;
                lock (DataItemsDictionaryLock)
                {
                    if (!DataItemsDictionary.TryGetValue(cookies[i], out dataItem))
                    {
                        continue;
                    }
                }

                if (string.IsNullOrEmpty(dataItem.ItemID))
                {
                    log.Error($"Occured a valuechange with cookie={cookies[i]}, but it has no associated itemID");
                    continue;
                }

                var quality = DataItem.DataItemQualityFromOpcQuality(qualities[i]);

                try
                {
                    dataItem.SetValueSilent(values[i], quality);
                }
                catch (Exception ex)
                {
                    log.Error($"Could not set valuesilent for DataItem {dataItem.Name} from ValuesChange in Datasource {DataSourceContainer.Name}", ex);

                }

                dataQualities.Add(quality);
                changedDataItems.Add(dataItem);
            }

            if (m_DataSourceQualityReporter.CheckQuality(dataQualities, changedDataItems, reportUnknownQuality))
            {
                var opcClientStatusService = ServiceContainerCF.GetServiceSafe<IOPCClientStatusService>();
                opcClientStatusService?.CommErrorSet(DataSourceContainer, false);
            }
        }
        
        protected void ReportUnconnectedDataItems()
        {
            if (PeldevioDesignerProperties.IsInDesignMode || IsInternalVariables)
            {
                return;
            }

            var dataItems = FindUnconnectedDataItems();
            if (dataItems.Count == 0)
            {
                return;
            }

            if (m_ReportUnconnectedCounter >= dataItems.Count)
            {
                m_ReportUnconnectedCounter = 0;
            }

            var text = MultiLanguageCFExtension.GetTranslation(TextsCF.OpcUa_ReportUnconnectedTag);
            var dataItemBase = dataItems[m_ReportUnconnectedCounter];
            text = text + dataItemBase.ItemID;
            ++m_ReportUnconnectedCounter;
            FireServerInfo(ServerInfoType.SetStatusBarText, text);
        }

        protected event EventHandler<UnconnectedDataItemsChangedEventArgs> UnconnectedDataItemsChanged
        {
            add
            {
                var current = m_UnconnectedDataItemsChanged;
                EventHandler<UnconnectedDataItemsChangedEventArgs> previous;
                EventHandler<UnconnectedDataItemsChangedEventArgs> updated;
                do
                {
                    previous = current;
                    updated = (EventHandler<UnconnectedDataItemsChangedEventArgs>)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref m_UnconnectedDataItemsChanged, updated, previous);
                }
                while (previous != current);
            }
            remove
            {
                var current = m_UnconnectedDataItemsChanged;
                EventHandler<UnconnectedDataItemsChangedEventArgs> previous;
                EventHandler<UnconnectedDataItemsChangedEventArgs> updated;
                do
                {
                    previous = current;
                    updated = (EventHandler<UnconnectedDataItemsChangedEventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref m_UnconnectedDataItemsChanged, updated, previous);
                }
                while (previous != current);
            }
        }

        protected void FireUnconnectedDataItems()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if (m_UnconnectedDataItemsChanged == null)
            {
                return;
            }

            var unconnectedDataItems = FindUnconnectedDataItems();

            if (unconnectedDataItems.Count == 0)
            {
                return;
            }

            var names = unconnectedDataItems.Select(d => d.DisplayName).ToList();

            m_UnconnectedDataItemsChanged.Invoke(this, new UnconnectedDataItemsChangedEventArgs(unconnectedDataItems[0].ControllerName, names));
        }

        /// <summary>
        /// passthrough method to FireServerInfo in <see cref="ControllerBase"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="message"></param>
        protected void FireServerInfo(ServerInfoType info, string message)
        {
            FireServerInfo(info, 0, message);
        }

        /// <summary>
        /// passthrough method to FireServerInfo in <see cref="ControllerBase"/>
        /// </summary>
        /// <param name="info"></param>
        /// <param name="errorId"></param>
        /// <param name="message"></param>
        protected void FireServerInfo(ServerInfoType info, int errorId, string message)
        {
            ((IControllerBase)DataSourceContainer).FireServerInfo(info, errorId, message);
        }

        /// <summary>
        /// Gets the name of the data item with the given cookie 
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns>The dataItem name</returns>
        protected string GetDataItemName(int cookie)
        {
            var dataItem = GetDataItem(cookie);
            return dataItem?.DisplayName;
        }

        /// <summary>
        /// Sets the value controller controller value on the data item with the matching cookie
        /// </summary>
        /// <param name="cookie">The dataItem identifier</param>
        protected void SetValueFromSource(int cookie)
        {
            object value;
            var quality = DataItem.DataItemQualityFromOpcQuality(GetQuality(cookie));
            var dataItem = GetDataItem(cookie);

            if (dataItem == null)
            {
                return;
            }

            value = GetValue(cookie);
            dataItem.SetValueSilent(value, quality);
        }

        /// <summary>
        /// Sets the setpoint value on the data item with the matching cookie
        /// </summary>
        /// <param name="cookie">The dataitem identifier</param>
        /// <param name="value">The value to write</param>
        protected void SetSetpointValue(int cookie, object value)
        {
            var dataItem = GetDataItem(cookie);
            dataItem?.SetSetpointValue(new VariantValue(value));
        }

        /// <summary>
        /// Read value from controller and store as double for best possible accuracy
        /// </summary>
        /// <param name="cookie"></param>
        /// <param name="outValue"></param>
        /// <returns></returns>
        protected bool ReadValueFromControllerAsDouble(int cookie, out double outValue)
        {
            outValue = 0;
            if (!ReadValueFromController(cookie))
            {
                return false;
            }

            var value = GetValue(cookie);
            outValue = ConvertToDouble(cookie, value);

            return true;
        }

        /// <summary>
        /// Update values manually, subscription supposeted to include the reads
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        protected virtual bool ReadValueFromController(int cookie)
        {
            return (IsActive(cookie) && IsGoodQuality(cookie)) || Read(cookie, false);
        }

        /// <summary>
        /// Check derived class overrides to control which cookies
        /// can be forwarded to controller
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        protected virtual bool IsValidDevice(int cookie)
        {
            return cookie != 0;
        }

        /// <summary>
        /// Check if the item is connected
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        protected bool IsActive(int cookie)
        {
            const BEACTIVETYPE active = BEACTIVETYPE.BEACTIVETYPE_ACTIVE;
            return GetActive(cookie) == active;
        }

        /// <summary>
        /// Check if the cookie item has good quality 0xC0
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        protected bool IsGoodQuality(int cookie)
        {
            return (GetQuality(cookie) & 0xC0) == 0xC0;
        }
        #endregion

        #region Virtual functions

        /// <summary>
        /// Loops all the data item, and updates quality, value in the data item and write value to the opc server
        /// </summary>
        /// <param name="dataQuality">The new data quality</param>
        /// <param name="opcQuality">The new opc quality</param>
        protected virtual void UpdateDataItems(DataQuality dataQuality, short opcQuality)
        {
            int[] cookies;
            short[] qualities;
            int i;

            KeyValuePair<int, IDataItem>[] connectedDataItems;
            lock (DataItemsDictionaryLock)
            {
                connectedDataItems = DataItemsDictionary.ToArray();
            }

            int numberOfConnectedDataItems = connectedDataItems.Length;
            if (numberOfConnectedDataItems == 0)
            {
                return;
            }

            object[] values = new object[numberOfConnectedDataItems];
            cookies = new int[numberOfConnectedDataItems];
            qualities = new short[numberOfConnectedDataItems];

            i = 0;
            foreach (var item in connectedDataItems)
            {
                IDataItem dataItem = item.Value;

                dataItem.Quality = dataQuality;

                qualities[i] = opcQuality;
                values[i] = dataItem.Value;
                cookies[i] = item.Key;
                ++i;
            }

            UpdateValues(values, cookies, qualities);
        }

        /// <summary>
        /// Updates the value in the data item. Writes values to the OPC server
        /// </summary>
        /// <param name="values"></param>
        /// <param name="cookies"></param>
        /// <param name="qualities"></param>
        protected virtual void UpdateValues(object[] values, int[] cookies, short[] qualities)
        {
            ValuesChange(values, cookies, qualities);
        }

        #endregion Virtual functions

        #region Private member functions

        /// <summary>
        /// Finds a data item with the given cookie.
        /// </summary>
        /// <param name="cookie">The cookie to return the data item for.</param>
        /// <returns></returns>
        private IDataItem GetDataItem(int cookie)
        {
            IDataItem dataItem;
            lock (DataItemsDictionaryLock)
            {
                DataItemsDictionary.TryGetValue(cookie, out dataItem);
            }
            return dataItem;
        }

        internal double ConvertToDouble(int cookie, object value)
        {
            double Result;
            var dataType = GetDataType(cookie);

            Result = BEDATATYPEConverter.ConvertToVariantValue(value, dataType).Double;

            if (double.IsNaN(Result) || double.IsInfinity(Result))
            {
                Result = 0.0d;
            }

            return Result;
        }

        private void DataSourceQualityReporterOnReportBadOrUnknownQuality(object sender, ServerInfoArgs e)
        {
            if (!m_IsDriverSettingsOpen)
            {
                FireServerInfo(e.InfoType, e.ErrorId, e.Message);
            }
        }

        #endregion

        #region Active state

        protected virtual void SetActiveState(IDataItem dataItem, BEACTIVETYPE activeType)
        {
            if (NoConnectedController)
            {
                return;
            }

            lock (m_BatchActivationActiveTypeLock)
            {
                if (m_batchActivationActiveCounter <= 0)
                {
                    UpdateInternalActiveState(dataItem, activeType);
                }
                else
                {
                    if (activeType == BEACTIVETYPE.BEACTIVETYPE_ACTIVE)
                    {
                        m_batchActivationActive.Add(dataItem);
                    }
                    else
                    {
                        m_batchActivationNotActive.Add(dataItem);
                    }
                }
            }
        }

        /// <summary>
        /// Method used by derived Datasources to set Active on DataItems
        /// </summary>
        /// <param name="dataItem"></param>
        /// <param name="activeType"></param>
        protected virtual void UpdateInternalActiveState(IDataItem dataItem, BEACTIVETYPE activeType)
        {
            var expDataItem = (DataItem)dataItem;
            expDataItem.Active = activeType;
            expDataItem.SetActiveFlag(activeType);
        }

        protected virtual void BatchActivationStart()
        {
            if (NoConnectedController)
            {
                return;
            }

            try
            {
                lock (m_BatchActivationActiveTypeLock)
                {
                    m_batchActivationActiveCounter++;
                    DataSourceBatchActivationStart();
                }
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Datasource active commit aborted", ex);
                }
            }
        }

        protected virtual uint BatchActivationCommit()
        {
            uint transactionId = 0;

            try
            {
                lock (m_BatchActivationActiveTypeLock)
                {
                    if (m_batchActivationActiveCounter <= 0 || NoConnectedController)
                    {
                        return transactionId;
                    }

                    m_batchActivationActiveCounter--;

                    if (m_batchActivationActiveCounter > 0)
                    {
                        return transactionId;
                    }

                    DataSourceBatchActivationPrepare();
                    UpdateActivatedOnDataSourceFlags();

                    m_batchActivationNotActive.Clear();
                    m_batchActivationActive.Clear();
                }

                transactionId = DataSourceBatchActivationCommitTransaction();
            }
            catch (Exception ex)
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Datasource active abort-method failed", ex);
                }
            }

            return transactionId;
        }

        protected virtual void BatchActivationAbort(uint transactionID)
        {
            lock (m_BatchActivationActiveTypeLock)
            {
                if (NoConnectedController)
                {
                    return;
                }

                if (m_batchActivationActiveCounter == 0)
                {
                    return;
                }

                try
                {
                    DataSourceBatchActivationAbortTransactiont(transactionID);
                    m_batchActivationActiveCounter--;
                }
                catch (Exception ex)
                {
                    if (log.IsDebugEnabled)
                    {
                        log.Debug("Datasource active commit-method failed", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the driver has any controllers to operate at
        /// </summary>
        protected virtual bool NoConnectedController
        {
            get
            {
                return false;
            }
        }

        protected virtual void DataSourceBatchActivationStart()
        {
        }

        protected virtual uint DataSourceBatchActivationCommitTransaction()
        {
            return 0;
        }

        protected virtual void DataSourceBatchActivationAbortTransactiont(uint transactionID)
        {
        }

        private void DataSourceBatchActivationPrepare()
        {
            lock (m_BatchActivationActiveTypeLock)
            {
                BatchSetActiveType(m_batchActivationNotActive, BEACTIVETYPE.BEACTIVETYPE_INACTIVE);
                BatchSetActiveType(m_batchActivationActive, BEACTIVETYPE.BEACTIVETYPE_ACTIVE);
            }
        }


        /// <summary>
        /// Updates the activation flag on the batched datapoints.
        /// </summary>
        private void UpdateActivatedOnDataSourceFlags()
        {
            lock (m_BatchActivationActiveTypeLock)
            {
                foreach (IDataItem dataItem in m_batchActivationActive)
                {
                    DataItem expDataItem = (DataItem)dataItem;
                    expDataItem.SetActiveFlag(BEACTIVETYPE.BEACTIVETYPE_ACTIVE);
                }
                foreach (IDataItem dataItem in m_batchActivationNotActive)
                {
                    DataItem expDataItem = (DataItem)dataItem;
                    expDataItem.SetActiveFlag(BEACTIVETYPE.BEACTIVETYPE_INACTIVE);
                }
            }
        }

        /// <summary>
        /// Do the activation for the datapoints. 
        /// </summary>
        /// <param name="dataItems"></param>
        /// <param name="activeType"></param>
        /// <returns></returns>
        protected virtual bool BatchSetActiveType(List<IDataItem> dataItems, BEACTIVETYPE activeType)
        {
            return true;
        }

        protected virtual void RestoreActiveStateOnDataItems()
        {
            var active = new List<IDataItem>();
            var notActive = new List<IDataItem>();
            
            foreach (var dataItem in DataItems)
            {
                var expDataItem = (DataItem)dataItem;

                if (expDataItem.SavedActiveState == BEACTIVETYPE.BEACTIVETYPE_ACTIVE)
                {
                    active.Add(dataItem);
                }
                else if (expDataItem.SavedActiveState == BEACTIVETYPE.BEACTIVETYPE_INACTIVE)
                {
                    notActive.Add(dataItem);
                }
            }

            BatchSetActiveType(active, BEACTIVETYPE.BEACTIVETYPE_ACTIVE);
            BatchSetActiveType(notActive, BEACTIVETYPE.BEACTIVETYPE_INACTIVE);
        }

        #endregion Active state

        #region Add & Remove dataItems to DataItem collection

        /// <summary>
        /// Adds a data item to the collection of data items.
        /// </summary>
        /// <param name="dataItemBase">The new data item to add to the collection.</param>
        protected virtual void AddDataItem(IDataItemBase dataItemBase)
        {
            // Check that the passed DataItem is of expected type
            IDataItem dataItem = dataItemBase as IDataItem;
            if (dataItem == null)
            {
                throw new ArgumentException("The DataItem being added is of unexpected type when adding data item");
            }

            DataItems.Add(dataItem);
        }

        /// <summary>
        /// Removes a data item to the collection of data items.
        /// </summary>
        /// <param name="dataItemBase">The data item to remove from the collection.</param>
        protected virtual void RemoveDataItem(IDataItemBase dataItemBase)
        {
            IDataItem dataItem = dataItemBase as IDataItem;
            if (dataItem == null)
            {
                throw new ArgumentException("The DataItem being removed is of unexpected type when removing data item");
            }

            DataItems.Remove(dataItem);
        }

        #endregion Add & Remove dataItems to DataItem collection

        #region Overridable methods

        protected virtual void BatchStart()
        {
        }

        protected virtual void BatchCommit()
        {
        }

        protected virtual Task BatchCommitAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual void BatchAsyncCommit()
        {
        }

        protected virtual void Init()
        {
        }
        protected virtual void Run()
        {
        }
        protected virtual string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            // Return empty list since most applications dont need any additioanl files for building
            // but just ignores this function
            return new string[0];
        }
        protected virtual string[] GetSimulationFiles(TargetPlatform buildTarget)
        {
            // Return empty list since most applications dont need any additioanl files for building
            // but just ignores this function
            return new string[0];
        }
        // Typed properties/Bool props
        protected virtual bool IsInternalOPCServer
        {
            get
            {
                return false;
            }
        }

        protected virtual bool IsControllerConnected
        {
            get
            {
                return false;
            }
        }

        protected virtual bool IsControllerAccessible
        {
            get
            {
                return false;
            }
        }

        protected virtual bool IsArrayTagSupported
        {
            get
            {
                return true;
            }
        }

        protected virtual bool ControllerActive
        {
            get
            {
                return m_ControllerActive;
            }
            set
            {
                m_ControllerActive = value;
            }
        }

        protected virtual void AddDataItem(int cookie, IDataItem iDataItem)
        {
            if (cookie == 0)
            {
                return;
            }

            lock (DataItemsDictionaryLock)
            {
                DataItemsDictionary.Add(cookie, iDataItem);
            }
        }

        protected virtual void RemoveDataItem(int cookie)
        {
            lock (DataItemsDictionaryLock)
            {
                DataItemsDictionary.Remove(cookie);
            }
        }

        protected virtual void RemoveAllDataItems()
        {
            lock (DataItemsDictionaryLock)
            {
                DataItemsDictionary.Clear();
            }
        }

        /// <summary>
        /// Returns datapoints that have an itemID but are not connected to a controller
        /// </summary>
        /// <returns>A list of unconnected DataItems</returns>
        protected virtual List<IDataItem> FindUnconnectedDataItems()
        {
            if (IsInternalVariables)
            {
                return new List<IDataItem>();
            }

            return DataItems.OfType<IDataItem>().Where(d => !string.IsNullOrEmpty(d.ItemID) && !d.Connected).ToList();
        }

        /// <summary>
        /// OPC controller specific method
        /// Used to tell the OPC controller to check its internal connection status.
        /// </summary>
        /// <param name="force">forces a disconnect and reconnect status check</param>
        protected virtual void UpdateDataItemsConnection(bool force)
        {
        }

        protected virtual bool ValidateAddress(string address, out string validAddress)
        {
            validAddress = string.Empty;
            return false;
        }

        protected virtual string GetNextItemID(IDataItem previousDataItem, int offsetToAdd)
        {
            return string.Empty;
        }

        /// <summary>
        /// This method allows the driver to store the value of the "index" parameter on the datapoint.
        /// This is useful when the acquisition or application is using this value to validate datapoints
        /// etc. when online
        /// </summary>
        /// <param name="index">The index of the index-array</param>
        /// <param name="value">The value of the index at the <see cref="index"/> position.</param>
        protected virtual void PutIndexValue(short index, short value)
        {
        }

        protected virtual bool Dispose()
        {
            if (m_IsDisposed)
            {
                return false;
            }

            m_DataSourceQualityReporter.ReportBadOrUnknownQuality -= DataSourceQualityReporterOnReportBadOrUnknownQuality;

            m_IsDisposed = true;
            m_DataSourceQualityReporter.DisposeDisposable();
            return true;
        }

        protected virtual void Stop()
        {

        }

        #endregion Virtual functions

        #region Interface Implementation

        string[] IDataSourceOpc.GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return GetBuildFiles(sourcePath, fileName, buildTarget);
        }

        string[] IDataSourceOpc.GetSimulationFiles(TargetPlatform buildTarget)
        {
            return GetSimulationFiles(buildTarget);
        }

        bool IDataSourceOpc.IsInternalOPCServer
        {
            get
            {
                return this.IsInternalOPCServer;
            }
        }

        bool IDataSourceOpc.IsControllerConnected
        {
            get
            {
                return this.IsControllerConnected;
            }
        }

        bool IDataSourceOpc.IsControllerAccessible
        {
            get
            {
                return this.IsControllerAccessible;
            }
        }

        bool IDataSourceOpc.IsControllerActive
        {
            get
            {
                return this.ControllerActive;
            }
        }
        bool IDataSourceOpc.IsArrayTagSupported
        {
            get
            {
                return this.IsArrayTagSupported;
            }
        }

        void IDataSourceOpc.AddDataItem(int cookie, IDataItem iDataItem)
        {
            AddDataItem(cookie, iDataItem);
        }

        void IDataSourceOpc.RemoveDataItem(int cookie)
        {
            RemoveDataItem(cookie);
        }

        void IDataSourceOpc.SetActiveState(IDataItem dataItem, BEACTIVETYPE activeType)
        {
            SetActiveState(dataItem, activeType);
        }

        void IDataSourceOpc.BatchActivationStart()
        {
            BatchActivationStart();
        }

        uint IDataSourceOpc.BatchActivationCommit()
        {
            return BatchActivationCommit();
        }


        void IDataSourceOpc.BatchActivationAbort(uint transactionID)
        {
            BatchActivationAbort(transactionID);
        }

        // dataitems
        void IDataSourceOpc.AddDataItem(IDataItemBase dataItemBase)
        {
            AddDataItem(dataItemBase);
        }

        void IDataSourceOpc.RemoveDataItem(IDataItemBase dataItemBase)
        {
            RemoveDataItem(dataItemBase);
        }

        void IDataSourceOpc.RemoveAllDataItems()
        {
            RemoveAllDataItems();
        }

        void IDataSourceOpc.BatchStart()
        {
            this.BatchStart();
        }

        void IDataSourceOpc.BatchCommit()
        {
            BatchCommit();
        }

        void IDataSourceOpc.BatchAsyncCommit()
        {
            BatchAsyncCommit();
        }

        void IDataSourceOpc.Init()
        {
            Init();
        }

        void IDataSourceOpc.Run()
        {
            Run();
        }

        event EventHandler<UnconnectedDataItemsChangedEventArgs> IDataSourceOpc.UnconnectedDataItemsChanged
        {
            add
            {
                UnconnectedDataItemsChanged += value;
            }
            remove
            {
                UnconnectedDataItemsChanged -= value;
            }
        }

        List<IDataItem> IDataSourceOpc.FindUnconnectedDataItems()
        {
            return FindUnconnectedDataItems();
        }

        void IDataSourceOpc.UpdateDataItemsConnection(bool force)
        {
            UpdateDataItemsConnection(force);
        }

        bool IDataSourceOpc.ValidateAddress(string address, out string validAddress)
        {
            return ValidateAddress(address, out validAddress);
        }

        string IDataSourceOpc.GetNextItemID(IDataItem previousDataItem, int offsetToAdd)
        {
            return GetNextItemID(previousDataItem, offsetToAdd);
        }

        void IDataSourceOpc.PutIndexValue(short index, short value)
        {
            this.PutIndexValue(index, value);

        }

        void IStoppable.Stop()
        {
            Stop();
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        #endregion Interface Implementation
    }
}
