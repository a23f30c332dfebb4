/*
 * Implements the classic, classic-external and UA OPC data source interfaces, plus IStoppable,
 * with inert behaviour. Status queries report an internal server with no controller connected.
 * Item registration, activation, batching and lifecycle calls do nothing, and lookups return empty
 * arrays, lists or strings. Connection settings are kept in plain fields, so a value written is
 * read back unchanged, but no other member reads it. No member depends on another, so calls need
 * no particular order.
 */
using System;
using System.Collections.Generic;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.ExternalAlarm;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Datasource that does nothing
    /// </summary>
    public class NullDataSource : IDataSourceOpcClassicExternal, IStoppable, IDataSourceOpcUa
    {
        #region General IDataSourceOpc

        /// <summary>
        /// Returns a fixed true, while the three controller properties below return a fixed false,
        /// so callers see a data source with no reachable controller.
        /// </summary>
        bool IDataSourceOpc.IsInternalOPCServer { get { return true; } }

        bool IDataSourceOpc.IsControllerConnected { get { return false; } }

        bool IDataSourceOpc.IsControllerAccessible { get { return false; } }

        bool IDataSourceOpc.IsControllerActive { get { return false; } }

        /// <summary>
        /// Claims array tag support even though both AddDataItem overloads ignore every item they
        /// receive.
        /// </summary>
        bool IDataSourceOpc.IsArrayTagSupported { get { return true; } }

        /// <summary>
        /// The empty accessors drop every handler, so subscribing has no effect and no handler is
        /// ever invoked.
        /// </summary>
        event EventHandler<UnconnectedDataItemsChangedEventArgs> IDataSourceOpc.UnconnectedDataItemsChanged
        {        
            add{}
            remove{}
        }

        /// <summary>
        /// A new empty array, never null, so callers can iterate the result without a null check.
        /// </summary>
        string[] IDataSourceOpc.GetBuildFiles(string projectDirectory, string targetDir, TargetPlatform targetPlatform)
        {
            return new string[0];
        }

        string[] IDataSourceOpc.GetSimulationFiles(TargetPlatform targetPlatform)
        {
            return new string[0];
        }

        void IDataSourceOpc.AddDataItem(int channelId, IDataItem dataItem)
        {
        }

        void IDataSourceOpc.RemoveDataItem(int channelId)
        {
        }

        void IDataSourceOpc.RemoveAllDataItems()
        {
        }

        /// <summary>
        /// The requested state is discarded; no activation state is tracked anywhere.
        /// </summary>
        void IDataSourceOpc.SetActiveState(IDataItem dataItem, Interop.DataSource.BEACTIVETYPE activeState)
        {
        }

        void IDataSourceOpc.BatchActivationStart()
        {
        }
        
        /// <summary>
        /// Returns 0 as the state token, and BatchActivationAbort ignores any token it receives, so
        /// the value carries no meaning here.
        /// </summary>
        uint IDataSourceOpc.BatchActivationCommit()
        {
            return 0;
        }
        
        void IDataSourceOpc.BatchActivationAbort(uint previousState)
        {
        }

        void IDataSourceOpc.AddDataItem(IDataItemBase dataItem)
        {
        }

        void IDataSourceOpc.RemoveDataItem(IDataItemBase dataItem)
        {
        }

        /// <summary>
        /// BatchStart, BatchCommit and BatchAsyncCommit are all empty, so they may be called
        /// unpaired or in any order.
        /// </summary>
        void IDataSourceOpc.BatchStart()
        {
        }

        void IDataSourceOpc.BatchCommit()
        {
        }

        void IDataSourceOpc.BatchAsyncCommit()
        {
        }

        void IDataSourceOpc.Init()
        {
        }

        void IDataSourceOpc.Run()
        {
        }

        /// <summary>
        /// A fresh list on each call, so a caller that modifies it affects nothing else.
        /// </summary>
        List<IDataItem> IDataSourceOpc.FindUnconnectedDataItems()
        {
            return new List<IDataItem>();
        }

        void IDataSourceOpc.UpdateDataItemsConnection(bool checkUnconnectedDataItems)
        {
        }

        /// <summary>
        /// Rejects every address, but sets hresultResult to an empty string rather than an error
        /// text.
        /// </summary>
        bool IDataSourceOpc.ValidateAddress(string dataSourceAddress, out string hresultResult)
        {
            hresultResult = "";
            return false;
        }

        /// <summary>
        /// Returns an empty string, not null, for any item and index.
        /// </summary>
        string IDataSourceOpc.GetNextItemID(IDataItem dataItem, int index)
        {
            return "";
        }

        void IDataSourceOpc.PutIndexValue(short channelId, short index)
        {
        }

        #endregion
        #region IStoppable

        /// <summary>
        /// Nothing to stop, because no member starts work or holds resources.
        /// </summary>
        void IStoppable.Stop()
        {
        }

        #endregion
        #region Common for IDataSourceOpcClassic/IDataSourceOpcClassicExternal
        
        /// <summary>
        /// Holds whatever was last assigned and starts as null; no other member reads it.
        /// </summary>
        private string servername;
        string IDataSourceOpcClassic.Servername
        {
            get { return servername; }
            set { servername = value; }
        }

        private string node;
        string IDataSourceOpcClassic.Node
        {
            get { return node; }
            set { node = value; }
        }

        /// <summary>
        /// No alarm client exists, so callers always receive null.
        /// </summary>
        IExternalAlarmChanged IDataSourceOpcClassic.ExternalAlarmClient { get { return null; } }

        #endregion

        #region IDataSourceOpcClassicExternal

        /// <summary>
        /// Only stored; no member here increments or resets the counter, so it stays 0 until
        /// assigned.
        /// </summary>
        private uint externalOpcTimeoutCounter;
        uint IDataSourceOpcClassicExternal.ExternalOpcTimeoutCounter
        {
            get { return externalOpcTimeoutCounter; }
            set { externalOpcTimeoutCounter = value; }
        }

        /// <summary>
        /// Empty, since there is no connection to re-establish.
        /// </summary>
        void IDataSourceOpcClassicExternal.ForceReconnectExternalOpcServer()
        {
        }
        #endregion
        #region IDataSourceOpcUa
        
        private string url;
        string IDataSourceOpcUa.Url
        {
            get { return url; }
            set { url = value; }
        }

        private string encryptedUserName;
        string IDataSourceOpcUa.EncryptedUserName
        {
            get { return encryptedUserName; }
            set { encryptedUserName = value; }
        }

        private string userName;
        string IDataSourceOpcUa.UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        /// <summary>
        /// The encrypted and plain passwords, like the two user names, are independent fields with
        /// no conversion between them, so setting one leaves the other unchanged.
        /// </summary>
        private string encryptedPassword;
        string IDataSourceOpcUa.EncryptedPassword
        {
            get { return encryptedPassword; }
            set { encryptedPassword = value; }
        }

        private string password;
        string IDataSourceOpcUa.Password
        {
            get { return password; }
            set { password = value; }
        }

        private int maxSubscriptions;
        int IDataSourceOpcUa.MaxSubscriptions
        {
            get { return maxSubscriptions; }
            set { maxSubscriptions = value; }
        }

        private int maxSubscriptionItems;
        int IDataSourceOpcUa.MaxSubscriptionItems
        {
            get { return maxSubscriptionItems; }
            set { maxSubscriptionItems = value; }
        }

        private int connectionDelay;
        int IDataSourceOpcUa.ConnectionDelay
        {
            get { return connectionDelay; }
            set { connectionDelay = value; }
        }

        private double samplingInterval;
        double IDataSourceOpcUa.SamplingInterval
        {
            get { return samplingInterval; }
            set { samplingInterval = value; }
        }

        private uint queueSize;
        uint IDataSourceOpcUa.QueueSize
        {
            get { return queueSize; }
            set { queueSize = value; }
        }

        /// <summary>
        /// Public members rather than explicit interface implementations, so unlike the other UA
        /// settings they are reachable through a NullDataSource reference directly.
        /// </summary>
        private OpcUaMessageSecurityMode messageSecurityMode;
        public OpcUaMessageSecurityMode MessageSecurityMode
        {
            get { return messageSecurityMode; }
            set { messageSecurityMode = value; }
        }
        
        /// <summary>
        /// Nullable, so a new instance reports null instead of the enum's default member.
        /// </summary>
        private OpcUaSecurityPolicy? securityPolicy;
        public OpcUaSecurityPolicy? SecurityPolicy
        {
            get { return securityPolicy; }
            set { securityPolicy = value; }
        }

        /// <summary>
        /// Accepts every URL, including null, passing it through unchanged as correctedUrl with an
        /// empty error message.
        /// </summary>
        bool IDataSourceOpcUa.ValidateAndCorrectUrl(string url, out string correctedUrl, out string errorMsg)
        {
            correctedUrl = url;
            errorMsg = string.Empty;
            return true;
        }

        #endregion
    }
}
