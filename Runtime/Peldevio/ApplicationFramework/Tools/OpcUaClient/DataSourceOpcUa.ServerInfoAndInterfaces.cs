/*
 * Handles the OPC UA client service's server-info events and turns them into connection state,
 * delayed connection start-up and notifications to the owning controller. It also stores converted
 * item values and qualities, reads and sets per-item update rates, and collects pending item
 * indexes under batchLock. Readiness and disconnect events switch isClientActive back and forth,
 * which decides which branch later events take. The explicit interface members pass through to the
 * class's own properties and helpers. Synchronous writes, set-values and toggles go onto the
 * WriteQueue, while the async interface calls the item write and read helpers directly.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA data source
    /// </summary>
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
    {
        #region - Item values -

        // Write a new value to the specified data item
        private bool UpdateItemValue(int dataItemIndex, object newValue, short tagQuality)
        {
            // The item is looked up first; for an unknown index the NodeError text is formatted
            // with that index, logged, and false is returned, so no stored value changes.
            IDataItem dataItem;
            if (!DataItemsDictionary.TryGetValue(dataItemIndex, out dataItem))
            {
                var errMessage = String.Format(Resources.Texts.TextsCF.NodeError, dataItemIndex);
                log.Error(errMessage);
                return false;
            }

            // The raw value is converted to the item's configured BEDATATYPE, so the stored value
            // takes the item's declared type rather than the type the server sent.
            VariantValue val = ConvertItemValue(newValue, dataItems[dataItemIndex].DataType);

            // The OPC quality code is turned into the item's quality before the value is assigned,
            // so the next line stores value and quality together.
            val.Quality = DataItem.DataItemQualityFromOpcQuality(tagQuality);
            dataItems[dataItemIndex].Value = val;

            return true;
        }

        // Convert the data value to the correct type
        private VariantValue ConvertItemValue(object newValue, BEDATATYPE opcItemType)
        {
            // BEDATATYPEConverter does the actual conversion, so it alone decides how mismatched
            // values come out; the result is only wrapped here.
            return new VariantValue(BEDATATYPEConverter.ConvertValueByBEDATATYPE(newValue, opcItemType));
        }

        #endregion

        #region - Server info handling -

        /// <summary>
        /// Sorts each server-info event into one of three cases: readiness while inactive starts a
        /// connection, possibly after a delay; Disconnected while active marks items unavailable
        /// and forwards the event; the remaining listed types are forwarded as they are. Any other
        /// event is dropped.
        /// </summary>
        internal void OnOpcUaDaClientServiceServerInfo(object sender, ServerInfoArgs e)
        {
            // ErrorId is compared with this source's clientConnectionId, so events meant for other
            // connections are ignored.
            if (e.ErrorId != clientConnectionId) return;

            if (IsDelayedConnectInfo(e.InfoType))
            {
                // Readiness clears the pending-read flag and sets isClientActive, so a repeated
                // CheckReadiness no longer matches IsDelayedConnectInfo.
                isReadPending = false;
                UpdateConnectionFlags(e.InfoType);

                // With a nonzero ConnectionDelay and the delay not yet marked as elapsed, the
                // event args go to a wait whose callback calls InitializeConnection later. The
                // return stops initialization from also running now.
                if (ConnectionDelay != 0 && !m_ConnectDelayElapsed)
                {
                    // Start delay timer
                    StartConnectWait(OnConnectionDelayElapsed, e);
                    return;
                }

                // The flag is reset before initializing, so with a nonzero ConnectionDelay the
                // next readiness cycle starts a new wait.
                m_ConnectDelayElapsed = false;
                InitializeConnection(e);
            }
            else if (IsRecoveryInfo(e.InfoType))
            {
                // Clearing isClientActive and isClientConnected here lets the next CheckReadiness
                // match IsDelayedConnectInfo again, so a reconnect runs.
                UpdateConnectionFlags(e.InfoType);
                ForwardServerInfo(e);
            }
            else if (IsForwardableInfo(e.InfoType))
            {
                ((IControllerBase)DataSourceContainer).FireServerInfo(e.InfoType, e.ErrorId, e.Message);
            }
        }

        /// <summary>
        /// Disconnected only reaches this check while the client is inactive, because the active
        /// case is handled earlier as recovery.
        /// </summary>
        private static bool IsForwardableInfo(ServerInfoType srvInfoType)
        {
            if (srvInfoType == ServerInfoType.Disconnected
                || srvInfoType == ServerInfoType.ReadCompleted
                || srvInfoType == ServerInfoType.WriteCompleted
                || srvInfoType == ServerInfoType.Error)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The callback receives the ServerInfoArgs passed to StartConnectWait and skips any other
        /// object. Exceptions are logged with the Url and not rethrown. The finally block stops the
        /// wait whether initialization succeeded, threw or was skipped.
        /// </summary>
        private void OnConnectionDelayElapsed(object obj)
        {
            try
            {
                if (obj is ServerInfoArgs)
                {
                    InitializeConnection(obj as ServerInfoArgs);
                }
            }
            catch (Exception ex)
            {
                log.Error($"{Url} Could not dispatch server info", ex);
            }
            finally
            {
                StopConnectWait();
            }
        }

        /// <summary>
        /// Items are marked unavailable and isReadPending is set before the controller is told, so
        /// handlers of the event already see that state.
        /// </summary>
        private void ForwardServerInfo(ServerInfoArgs srvInfo)
        {
            MarkItemsUnavailable();
            isReadPending = true;
            ((IControllerBase)DataSourceContainer).FireServerInfo(srvInfo.InfoType, srvInfo.ErrorId, srvInfo.Message);
        }

        /// <summary>
        /// True only for CheckReadiness while no client is active; this is what starts a
        /// connection.
        /// </summary>
        private bool IsDelayedConnectInfo(ServerInfoType srvInfoType)
        {
            return !isClientActive && srvInfoType == ServerInfoType.CheckReadiness;
        }

        /// <summary>
        /// True only for Disconnected while a client is active; this sends the event down the
        /// recovery path.
        /// </summary>
        private bool IsRecoveryInfo(ServerInfoType srvInfoType)
        {
            return isClientActive && srvInfoType == ServerInfoType.Disconnected;
        }

        /// <summary>
        /// Only Disconnected and CheckReadiness change the flags. CheckReadiness sets
        /// isClientActive but leaves isClientConnected as it is, and every other type changes
        /// nothing.
        /// </summary>
        private void UpdateConnectionFlags(ServerInfoType srvInfoType)
        {
            switch (srvInfoType)
            {
                case ServerInfoType.Disconnected:
                    isClientActive = false;
                    isClientConnected = false;
                    break;
                case ServerInfoType.CheckReadiness:
                    isClientActive = true;
                    break;
            }
        }

        #endregion

        #region - WriteQueue -

        /// <summary>
        /// Disposes the WriteQueue
        /// </summary>
        private void ReleaseWriteQueue()
        {
            // The null check plus the null assignment after disposing make repeated calls return
            // early instead of disposing twice.
            if (writeQueue == null)
            {
                return;
            }

            writeQueue.DisposeDisposable();
            writeQueue = null;
        }

        #endregion

        #region - OPCItem management -

        /// <summary>
        /// Unlike UpdateItemValue, an unknown id throws ArgumentException with the NodeError text
        /// instead of returning false.
        /// </summary>
        private int GetUpdateRate(int itemId)
        {
            OpcUaDataItem item;
            if (!dataItems.TryGetValue(itemId, out item))
            {
                throw new ArgumentException(String.Format(Resources.Texts.TextsCF.NodeError, itemId));
            }

            return item.UpdateRate;
        }

        /// <summary>
        /// Same lookup and exception as GetUpdateRate; the new rate is written onto the stored
        /// item.
        /// </summary>
        private void SetUpdateRate(int itemId, int opcUpdateRate)
        {
            OpcUaDataItem item;
            if (!dataItems.TryGetValue(itemId, out item))
            {
                throw new ArgumentException(String.Format(Resources.Texts.TextsCF.NodeError, itemId));
            }

            item.UpdateRate = opcUpdateRate;
        }

        #endregion

        #region - Pending writes -

        /// <summary>
        /// Under batchLock, the index is recorded only in Initialized or BusyEmpty, which moves the
        /// state to BusyEmpty with a placeholder value of 0. For example, in Initialized a call
        /// with index 5 gives BusyEmpty and the entry (5, 0); a following AddPendingValue(7, x) is
        /// then ignored because BusyEmpty is not one of its accepted states.
        /// </summary>
        private void UpdateSubscriptionState(int dataItemIndex)
        {
            lock (batchLock)
            {
                if ((connectionState == ConnectionState.Initialized) || (connectionState == ConnectionState.BusyEmpty))
                {
                    connectionState = ConnectionState.BusyEmpty;
                    pendingValues.Add(dataItemIndex, 0);
                }
            }
        }

        /// <summary>
        /// Mirrors UpdateSubscriptionState but accepts only Initialized or BusyContainsItemsError
        /// and stores the real value. In any other state the call does nothing.
        /// </summary>
        private void AddPendingValue(int dataItemIndex, object value)
        {
            lock (batchLock)
            {
                if ((connectionState == ConnectionState.Initialized) || (connectionState == ConnectionState.BusyContainsItemsError))
                {
                    connectionState = ConnectionState.BusyContainsItemsError;
                    pendingValues.Add(dataItemIndex, value);
                }
            }
        }

        /// <summary>
        /// Updates a certain quality
        /// </summary>
        /// <param name="itemIndex">Index of the item that must be updated</param>
        /// <param name="opcQuality">The quality of the item</param>
        private void SetItemQuality(int itemIndex, short opcQuality)
        {
            // An unknown index throws ArgumentException; otherwise the quality is changed in place
            // on the item's existing Value, and the value itself is left as it is.
            OpcUaDataItem item;
            if (!dataItems.TryGetValue(itemIndex, out item))
            {
                throw new ArgumentException(String.Format(Resources.Texts.TextsCF.NodeError, itemIndex));
            }

            item.Value.Quality = DataItem.DataItemQualityFromOpcQuality(opcQuality);
        }

        #endregion

        #region - Event dispatchers -

        /// <summary>
        /// Passes the three parallel arrays to ValuesChange with a fixed true as the last argument.
        /// </summary>
        private void RaiseValuesChange(object[] value, int[] serverHandles, short[] quality)
        {
            ValuesChange(value, serverHandles, quality, true);
        }

        #endregion

        #region - Implementation of IDataSourceOpcUa -

        /// <summary>
        /// These explicit interface members read and write the class's own properties and add no
        /// logic; DebuggerStepThrough keeps the debugger from stepping into them.
        /// </summary>
        string IDataSourceOpcUa.Url
        {
            [DebuggerStepThrough]
            get { return Url; }
            [DebuggerStepThrough]
            set { Url = value; }
        }

        string IDataSourceOpcUa.EncryptedUserName
        {
            [DebuggerStepThrough]
            get { return UserName; }
            [DebuggerStepThrough]
            set { UserName = value; }
        }

        string IDataSourceOpcUa.UserName
        {
            [DebuggerStepThrough]
            get { return EncryptedUserName; }
            [DebuggerStepThrough]
            set { EncryptedUserName = value; }
        }

        string IDataSourceOpcUa.EncryptedPassword
        {
            [DebuggerStepThrough]
            get { return Password; }
            [DebuggerStepThrough]
            set { Password = value; }
        }

        string IDataSourceOpcUa.Password
        {
            [DebuggerStepThrough]
            get { return EncryptedPassword; }
            [DebuggerStepThrough]
            set { EncryptedPassword = value; }
        }

        int IDataSourceOpcUa.MaxSubscriptions
        {
            [DebuggerStepThrough]
            get { return MaxSubscriptions; }
            [DebuggerStepThrough]
            set { MaxSubscriptions = value; }
        }

        int IDataSourceOpcUa.MaxSubscriptionItems
        {
            [DebuggerStepThrough]
            get { return MaxSubscriptionItems; }
            [DebuggerStepThrough]
            set { MaxSubscriptionItems = value; }
        }

        int IDataSourceOpcUa.ConnectionDelay
        {
            [DebuggerStepThrough]
            get { return ConnectionDelay; }
            [DebuggerStepThrough]
            set { ConnectionDelay = value; }
        }

        double IDataSourceOpcUa.SamplingInterval
        {
            [DebuggerStepThrough]
            get { return SamplingInterval; }
            [DebuggerStepThrough]
            set { SamplingInterval = value; }
        }

        uint IDataSourceOpcUa.QueueSize
        {
            [DebuggerStepThrough]
            get { return QueueSize; }
            [DebuggerStepThrough]
            set { QueueSize = value; }
        }

        Interfaces.OpcUaCommon.OpcUaMessageSecurityMode IDataSourceOpcUa.MessageSecurityMode
        {
            [DebuggerStepThrough]
            get { return MessageSecurityMode; }
            [DebuggerStepThrough]
            set { MessageSecurityMode = value; }
        }

        Interfaces.OpcUaCommon.OpcUaSecurityPolicy? IDataSourceOpcUa.SecurityPolicy
        {
            [DebuggerStepThrough]
            get { return SecurityPolicy; }
            [DebuggerStepThrough]
            set { SecurityPolicy = value; }
        }

        /// <summary>
        /// Delegates to the class's own ValidateAndCorrectUrl, which fills both out parameters.
        /// </summary>
        [DebuggerStepThrough]
        bool IDataSourceOpcUa.ValidateAndCorrectUrl(string inputUrl, out string correctedUrl, out string errorCause)
        {
            return ValidateAndCorrectUrl(inputUrl, out correctedUrl, out errorCause);
        }

        #endregion

        #region - Implementation of IDataItemDataSource -

        /// <summary>
        /// Not applicable, uses configuration editor
        /// </summary>
        string IDataItemDataSource.Configuration
        {
            // Reads always return an empty string and writes are ignored.
            get { return String.Empty; }
            set { }
        }

        int IDataItemDataSource.AddDataItem(string address, ref string canonicalAddress, short deviceId, int updateRate, short accessRights, BEDATATYPE dataType, object estimatedMax, object estimatedMin)
        {
            // Returns 0 for every call.
            return 0;
        }

        /// <summary>
        /// Determines if an OPC item address is valid
        /// </summary>
        /// <param name="fullAddress">The address to check</param>
        /// <param name="feedback">The address of the item that could not be found</param>
        /// <returns>Returns true if the address is valid</returns>
        bool IDataItemDataSource.ValidateIO(string fullAddress, out string feedback)
        {
            // The result and the feedback text both come from TryGetValidItemId.
            return TryGetValidItemId(fullAddress, out feedback);
        }

        /// <summary>
        /// Not applicable
        /// </summary>
        bool IDataItemDataSource.GetDefaultDataType(string address, out BEDATATYPE dataType)
        {
            // Reports success with UNDEFINED for every address.
            dataType = BEDATATYPE.UNDEFINED;

            return true;
        }

        /// <summary>
        /// Validates an id for use with this driver
        /// </summary>
        /// <param name="deviceId">The id of the driver</param>
        /// <returns>Returns true if the DeviceId is valid for this driver</returns>
        bool IDataItemDataSource.IsValidDevice(int deviceId)
        {
            return IsValidDevice(deviceId);
        }

        void IDataItemDataSource.Read(int index)
        {
            // Calls the class's Read with false as the second argument.
            Read(index, false);
        }

        void IDataItemDataSource.SetValue(int index, object value)
        {
            // SetValue, Write and Toggle are queued as operations on the WriteQueue rather than
            // sent at once; without an explicit priority they use Normal.
            WriteQueue.Add(WriteQueueOperationType.SetValue, index, value, WriteQueuePriority.Normal);
        }

        void IDataItemDataSource.Write(int index, object value)
        {
            WriteQueue.Add(WriteQueueOperationType.Write, index, value, WriteQueuePriority.Normal);
        }

        /// <summary>
        /// Same as the plain Write, except the caller chooses the queue priority.
        /// </summary>
        void IDataItemDataSource.Write(int index, object value, WriteQueuePriority priority)
        {
            WriteQueue.Add(WriteQueueOperationType.Write, index, value, priority);
        }

        void IDataItemDataSource.Toggle(int index)
        {
            // Toggle queues a null value, since the operation type alone says what to do.
            WriteQueue.Add(WriteQueueOperationType.Toggle, index, null, WriteQueuePriority.Normal);
        }

        #endregion

        #region - Implementation of IWriteQueueDataSourceAsync -

        /// <summary>
        /// Both the write and the set-values calls go to WriteItemsAsync, so on the async path the
        /// two are not told apart.
        /// </summary>
        Task<bool> IWriteQueueDataSourceAsync.WriteValuesAsync(int[] indexes, object[] values)
        {
            return WriteItemsAsync(indexes, values);
        }

        Task<bool> IWriteQueueDataSourceAsync.SetValuesAsync(int[] indexes, object[] values)
        {
            return WriteItemsAsync(indexes, values);
        }

        /// <summary>
        /// The tuple from ReadItemValueAsync is returned unchanged.
        /// </summary>
        Task<(bool, double)> IWriteQueueDataSourceAsync.ReadValueAsync(int index)
        {
            return ReadItemValueAsync(index);
        }

        #endregion
    }
}
