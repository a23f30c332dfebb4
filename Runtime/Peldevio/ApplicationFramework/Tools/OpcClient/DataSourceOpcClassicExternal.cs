using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.DataSource;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Core.Api.Service;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class DataSourceOpcClassicExternal : DataSourceOpcClassicBase, IDataSourceOpcClassicExternal
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DataSourceOpcClassicExternal));

        /// <summary>
        /// Timer to handle reconnecting and connection checking.
        /// </summary>
        private System.Threading.Timer m_ReconnectTimer;
        /// <summary>
        /// Timer to handle reboot when OPC connection is lost.
        /// </summary>
        private System.Threading.Timer m_ServerLostTimer;
        /// <summary>
        /// The check connection time frequency, unit is ms
        /// </summary>
        private const int m_CheckTimeFrequency = 10000;
        /// <summary>
        /// he server lost timer time frequency, unit is ms
        /// </summary>
        private const int m_ServerLostTime = 60000;
        /// <summary>
        /// The network ping timeout (ms) when the connection is up
        /// </summary>
        private const int m_Ping_timeout_NetUp = 2000;
        /// <summary>
        /// The network ping timeout (ms) when the connection is down
        /// </summary>
        private const int m_Ping_timeout_NetDown = 2000;
        /// <summary>
        /// Save last connection state
        /// </summary>
        private bool m_IsAccessiblePrev = false;
        /// <summary>
        /// Indicate that the OPC server is accessible, but there are some edges in refresh problem. When it is true, reconnect it directly
        /// </summary>
        private bool m_NeedReinitialize = false;
        /// <summary>
        /// It is used to avoid initializing and reinitializing when it requires retries.
        /// </summary>
        private int m_InitErrors = 0;
        /// <summary>
        /// Determines if the external OPC server is disconnected over the defined timeout. The driver will stop trying after booting up to let the unit indicate the communication fault.  
        /// </summary>
        private bool m_ExternalOpcTimeoutExpired = false;
        /// <summary>
        /// Used to determine the external OPC timeout. Number of times the watchdog function has discovered an 
        /// unconnected link since the last established communication.
        /// </summary>
        private int m_ExternalOpcTimeoutErrors = 0;
        /// <summary>
        /// Counts the monitor cycles to wait after a reload before checking the connection again.
        /// </summary>
        private int m_DelayAlarmCounter;
        /// <summary>
        /// Indicates the time (in minutes) before the link is considered dead. 
        /// </summary>
        private uint m_ExternalOpcTimeoutCounter = 0;
        /// <summary>
        /// The last UTC time when the connection is lost. MinValue means the connection is not lost
        /// </summary>
        private DateTime m_LastLoseConnectionTime = DateTime.MinValue;
        /// <summary>
        /// Object for thread synchronization
        /// </summary>
        private readonly Object m_UnConnConnObj = new Object();
        /// <summary>
        /// Frequency to report the unconnected (1/sec)
        /// </summary>
        private const int m_ReportUnconnectedDataItemsFreq = 5;
        /// <summary>
        /// Countdown counter to controll report unconnected frequency
        /// </summary>
        private int m_ReportUnconnectedDataItemsCountdown;

        /// <summary>
        /// Constructor for the external OPC driver
        /// </summary>
        /// <param name="dataSourceContainer">DataSourceContainer that owns this DataSource</param>        
        /// <param name="currentDataSource">Previously loaded data source</param>
        public DataSourceOpcClassicExternal(IDataSourceContainer dataSourceContainer, IDataSourceOpcClassic currentDataSource)
            : base(dataSourceContainer, currentDataSource)
        {
            // To support sever lost timer
            m_IsAccessiblePrev = true;
        }

        protected override void Init()
        {
            CreateServerLostTimer();

            // At runtime, load the OPC driver if the node answers and start the watch dog timer.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                if (Ping(m_Ping_timeout_NetUp))
                {
                    InitializeDataSource();
                }

                CreateWatchDogTimer();
            }
            else
            {
                InitializeDataSource();
            }
        }

        protected override bool TryLoadServer(bool isLoading, out int comExceptionErrorCode)
        {
            bool ret = base.TryLoadServer(isLoading, out comExceptionErrorCode);

            // In design mode, create a watch dog timer to do the first 'normal' check of connection.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                CreateWatchDogTimer();
            }
            return ret;
        }

        // This function overwritten here to support server down timer
        protected override void InitializeDataSource()
        {
            lock (m_UnConnConnObj)
            {
                m_LastLoseConnectionTime = DateTime.UtcNow;
            }

            base.InitializeDataSource();

            lock (m_UnConnConnObj)
            {
                m_LastLoseConnectionTime = DateTime.MinValue;
            }
        }

        protected override bool IsInternalOPCServer
        {
            get
            {
                return IsInternalVariables;
            }
        }

        protected override bool IsExternalOPCServer
        {
            get
            {
                // Use IsInternalVariables to check if Public Variables driver is used. Can't use IsInternalOPCServer because it is virtual
                return !IsInternalOPCServer;
            }
        }

        // .NET OPC concentrator don't support array tag for now
        protected override bool IsArrayTagSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Set the active state on a list of data items, if fail, mark that OPC is unaccessible.
        /// </summary>
        /// <param name="dataItems">The list of data items in which data item to be set active state</param>
        /// <param name="activeType">The active state to be set</param>
        /// <returns>A bool value that indicate it succeeds to set the active state</returns>
        protected override bool BatchSetActiveType(List<IDataItem> dataItems, BEACTIVETYPE activeType)
        {
            if (!base.BatchSetActiveType(dataItems, activeType))
            {
                m_NeedReinitialize = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the DataSource is reclaimed by GC.
        /// </summary>
        /// <returns>TRUE if the DataSource resources was successfully dropped</returns>
        protected override bool Dispose()
        {
            if (!base.Dispose())
            {
                return false;
            }
            // Stop timers
            StopWatchDogTimer();
            DisposeServerLostTimer();
            return true;
        }


        /// <summary>
        /// Gets or sets the timeout value for reconnecting in minutes
        /// </summary>
        protected virtual uint ExternalOpcTimeoutCounter
        {
            get
            {
                return m_ExternalOpcTimeoutCounter;
            }
            set
            {
                m_ExternalOpcTimeoutCounter = value;
            }
        }

        protected virtual void ForceReconnectExternalOpcServer()
        {
            m_NeedReinitialize = true;
        }

        /// <summary>
        /// Used to check, using ping, if the network (OPC Server) is available
        /// </summary>
        /// <returns>true if the node answers or no node is set</returns>
        private bool Ping(int timeout)
        {
            if (string.IsNullOrEmpty(Node))
                return true;

            return ServiceContainerCF.GetService<INetworkService>().Ping(Node, timeout);
        }

        /// <summary>
        /// This function will create the server loss timer.
        /// </summary>
        private void CreateServerLostTimer()
        {
            if (m_ServerLostTimer != null)
            {
                return;
            }

            if (PeldevioApplication.IsWinCEPlatform)
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    m_ServerLostTimer = new System.Threading.Timer(OnServerLost, null, m_ServerLostTime, Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// This function will restart the server lost timer.
        /// </summary>
        private void StopServerLostTimer()
        {
            if ((m_ServerLostTimer != null) && !m_IsDisposed)
            {
                m_ServerLostTimer.Change(m_ServerLostTime, Timeout.Infinite);
            }
        }

        /// <summary>
        /// This function will dispose the server lost timer.
        /// </summary>
        private void DisposeServerLostTimer()
        {
            if (m_ServerLostTimer != null)
            {
                m_ServerLostTimer.Dispose();
                m_ServerLostTimer = null;
            }
        }

        /// <summary>
        /// This function will create the watch dog timer to check if the connection is lost.
        /// </summary>
        private void CreateWatchDogTimer()
        {
            if (m_ReconnectTimer != null)
            {
                return;
            }
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                m_ReconnectTimer = new System.Threading.Timer(WatchDogTimerCallback_MonitorControllerAndReconnect, null, m_CheckTimeFrequency, Timeout.Infinite);
            }
            else
            {
                m_ReconnectTimer = new System.Threading.Timer(WatchDogTimerCallback_Designer, null, m_CheckTimeFrequency, Timeout.Infinite);
            }
        }

        /// <summary>
        /// This function will start the watch dog timer.
        /// </summary>
        private void StartWatchDogTimer()
        {
            if ((m_ReconnectTimer != null) && !m_IsDisposed)
            {
                m_ReconnectTimer.Change(m_IsAccessible ? m_CheckTimeFrequency : m_Ping_timeout_NetDown, System.Threading.Timeout.Infinite);
            }
        }

        /// <summary>
        /// This function will stop the watch dog timer.
        /// </summary>
        private void StopWatchDogTimer()
        {
            if (m_ReconnectTimer != null)
            {
                m_ReconnectTimer.Dispose();
                m_ReconnectTimer = null;
            }
        }

        /// <summary>
        /// This function will check if the connection is lost.
        /// </summary>
        /// <param name="state">callback parameter</param>
        private void OnServerLost(object state)
        {
            lock (m_UnConnConnObj)
            {
                if (m_LastLoseConnectionTime == DateTime.MinValue)
                {
                    StopServerLostTimer();
                    return;
                }

                DateTime currenTime = DateTime.UtcNow;
                if (currenTime.Subtract(m_LastLoseConnectionTime).TotalMinutes >= 10)
                {
                    string msg = "[DataSourceOpcClassicExternal]Boot reason is OnServerLost";
                    FireServerInfo(ServerInfoType.Warning, msg);
                    _log.Error(msg);
                    System.Threading.Thread.Sleep(m_CheckTimeFrequency);
                    PeldevioApplication.ExitAndReboot();
                }
            }

            StopServerLostTimer();
        }

        /// <summary>
        /// Check target controller status
        /// </summary>
        /// <param name="state">callback parameter</param>
        private void WatchDogTimerCallback_Designer(Object state)
        {
            if (!IsExternalOPCServer) return;

            bool isNetAccessible = Ping(m_Ping_timeout_NetUp);

            try
            {
                if (isNetAccessible && ControllerSource != null)
                {
                    m_IsAccessible = ((IBeDataSource)ControllerSource).ControllerAccessible();
                }
                else
                {
                    m_IsAccessible = false;
                }
            }
            catch (Exception)
            {
                m_IsAccessible = false;
            }
            finally
            {
                m_IsAccessiblePrev = m_IsAccessible;
                StartWatchDogTimer();
            }
        }

        private void WatchDogTimerCallback_MonitorControllerAndReconnect(Object state)
        {
            bool reload = false;

            if (ControllerSource == null) return;
            if (!IsExternalOPCServer) return;

            // Check if the destination is accessible.
            bool isNetAccessible = Ping(m_Ping_timeout_NetUp);
            try
            {
                if (!ControllerActive)
                {
                    HandleConnectionLost(m_ComExceptionErrorCode);
                }

                if (isNetAccessible)
                {
                    m_IsAccessible = DoMonitor(ref reload);

                    // Fire event for connection fails
                    if (m_ComExceptionErrorCode != 0)
                    {
                        HandleConnectionLost(m_ComExceptionErrorCode);
                    }
                }
                else
                {
                    m_IsAccessible = false;
                }

                if (m_ExternalOpcTimeoutExpired)
                {
                    m_IsAccessible = false;
                }

                if (!m_IsAccessiblePrev && m_IsAccessible)
                {
                    FireServerInfo(ServerInfoType.Information, "OPC server is restored.");

                    RestoreActiveStateOnDataItems();
                    // Try to read the values from the OPC server
                    ReadItemsNeedActive();
                }
                else if (m_IsAccessiblePrev && !m_IsAccessible && !m_ExternalOpcTimeoutExpired)
                {
                    // Handle unconnection
                    HandleConnectionLost(m_ComExceptionErrorCode);

                    if (ExternalOpcTimeoutCounter > 0)
                    {
                        m_ExternalOpcTimeoutExpired = true;
                    }
                }

                if (m_IsAccessible && !reload)
                {
                    // Handle unconnected data items
                    HandleUnconnectedDataItems();
                }
            }
            catch (Exception)
            {
                m_IsAccessible = false;
            }
            finally
            {
                m_IsAccessiblePrev = m_IsAccessible;
                StartWatchDogTimer();
            }
        }

        /// <summary>
        /// This function will handle when the connection is lost.
        /// </summary>
        /// <param name="errorCode">comExceptionErrorCode</param>
        private void HandleConnectionLost(int errorCode)
        {
            SetBadQualityOnActiveItems();

            string node = Node;
            if (string.IsNullOrEmpty(node))
            {
                node = "Public Variables";
            }

            if (errorCode != 0)
            {
                FireServerInfo(ServerInfoType.Warning, string.Format("OPC server is lost with Com exception ErrorCode: {0} (0x{0:x8}). Node: {1}", errorCode, node));
            }
            else
            {
                FireServerInfo(ServerInfoType.Warning, string.Format("OPC server is lost. Node: {0}", node));
            }
        }

        /// <summary>
        /// Handle call reading and reporting of unconnected data items
        /// </summary>
        private void HandleUnconnectedDataItems()
        {
            --m_ReportUnconnectedDataItemsCountdown;

            if (m_ReportUnconnectedDataItemsCountdown >= 0)
            {
                return;
            }

            // Call reading and reporting of unconnected data items
            m_ReportUnconnectedDataItemsCountdown = m_ReportUnconnectedDataItemsFreq;
            ReportUnconnectedDataItems();
        }

        /// <summary>
        /// Make sure we're connected to the OPC Server
        /// </summary>
        /// <param name="out_ReloadNeeded">Indicates if reload of OPC driver is needed</param>
        /// <returns>true if connection is up</returns>
        private bool DoMonitor(ref bool out_ReloadNeeded)
        {
            // This is a false alarm, wait this cycle again
            if (m_DelayAlarmCounter > 0)
            {
                if (m_DelayAlarmCounter >= 6)
                {
                    m_DelayAlarmCounter = 0;
                    m_NeedReinitialize = false;
                }
                else
                {
                    // delay
                    m_DelayAlarmCounter++;
                    return true;
                }
            }

            bool repaired = false;

            if (m_DataSourceInitialized)
            {
                if (!m_NeedReinitialize)
                {
                    repaired = ControllerActive && ((IBeDataSource)ControllerSource).ControllerAccessible();
                }

                if (repaired)
                {   // we are connect, so reset counter
                    m_InitErrors = 0;
                }
                else
                {  // we are disconect, so count that
                    m_InitErrors++;
                }

                if (m_ExternalOpcTimeoutExpired)
                {
                    m_ExternalOpcTimeoutErrors++;
                    repaired = false;
                }
            }

            // We must be disconnected somehow
            if (!m_DataSourceHasBeenInitialized || (m_DelayAlarmCounter == 0 && (
                (m_InitErrors >= 3) || m_NeedReinitialize ||
                ((ExternalOpcTimeoutCounter > 0) && (m_ExternalOpcTimeoutErrors >= ExternalOpcTimeoutCounter)))))
            {
                _log.Debug("[CheckConnection]Try to reload.");
                // reset variables here
                if (m_NeedReinitialize)
                {
                    m_NeedReinitialize = false;
                }

                lock (DataItemsDictionaryLock)
                {
                    DataItemsDictionary.Clear();
                }

                foreach (IDataItem dataItem in DataItems)
                {
                    dataItem.BeDataItemCookie = 0;
                }

                InitializeDataSource();
                
                out_ReloadNeeded = true;
                if (m_ExternalOpcTimeoutExpired)
                {
                    m_ExternalOpcTimeoutErrors = 0;
                    m_ExternalOpcTimeoutExpired = false;
                    repaired = true;

                    // Reset cycle delay
                    m_DelayAlarmCounter = 1;
                }
            }

            return repaired;
        }

        /// <summary>
        /// Reads all data items that were active before the connection was lost
        /// </summary>
        private void ReadItemsNeedActive()
        {
            BatchStart();
            foreach (DataItem dataitem in DataItems)
            {
                if (dataitem.SavedActiveState == BEACTIVETYPE.BE_ACTIVETYPE_ON)
                    ((IDataItem)dataitem).BatchRead();
            }
            BatchCommit();

            foreach (IDataItem dataitem in DataItems)
            {
                dataitem.SetValueSilent(dataitem.Value, dataitem.Quality);
            }
        }

        /// <summary>
        /// Sets bad quality on all data items that were active
        /// </summary>
        private void SetBadQualityOnActiveItems()
        {
            foreach (DataItem dataitem in DataItems)
            {
                if (dataitem.SavedActiveState == BEACTIVETYPE.BE_ACTIVETYPE_ON)
                    ((IDataItem)dataitem).SetValueSilent(dataitem.Value, DataQuality.Bad);
            }
        }

        #region IDataSourceOpcClassicExternal Members

        uint IDataSourceOpcClassicExternal.ExternalOpcTimeoutCounter
        {
            get
            {
                return this.ExternalOpcTimeoutCounter;
            }
            set
            {
                this.ExternalOpcTimeoutCounter = value;
            }
        }

        #endregion

        #region IDataSourceOpcClassicExternal Members


        void IDataSourceOpcClassicExternal.ForceReconnectExternalOpcServer()
        {
            ForceReconnectExternalOpcServer();
        }

        #endregion
    }
}
