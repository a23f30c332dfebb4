/*
 * Runs the timers behind an OPC UA client data source: connection waits, reconnect retries,
 * periodic checks for unconnected data items and write handling, plus the path by which written
 * values reach data items. StartConnectWait sets isEncrypted, which TryConnect checks when called
 * with checkPending, so EnsureConnected returns ProcessFailed while a wait is active. The
 * reconnect and items-check timers fire once and are rearmed from their own callbacks after each
 * run. Pending values are kept per handle in latestValues, each paired with a one-second timer in
 * reconnectTimers that drops the value when it fires; both collections are guarded by
 * registryLock.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Opc.Ua;
using Opc.Ua.Client;
using System.Security.Cryptography.X509Certificates;
using Timer = System.Threading.Timer;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa
    {
        #region Other stuffs

        /// <summary>
        /// With checkPending true and a connection wait active, returns ProcessFailed before
        /// touching any state; otherwise clears the active and connected flags and runs the
        /// asynchronous disconnect to completion, blocking the caller.
        /// </summary>
        private ConnectResult2 TryConnect(bool checkPending = false)
        {
            if (checkPending)
            {
                if (isEncrypted)
                {
                    return ConnectResult2.ProcessFailed;
                }
            }

            isClientActive = false;
            isClientConnected = false;


            // Running the await inside Task.Run and blocking on GetResult keeps its continuations
            // off the caller's synchronization context.
            if (!Task.Run(async () => await DisconnectInternalAsync()).GetAwaiter().GetResult())
            {
                return ConnectResult2.ConnectionFailed;
            }


            return ConnectResult2.OK;
        }

        /// <summary>
        /// Holding connectionLock makes concurrent callers, such as the reconnect timer, run the
        /// TryConnect and BeginConnect sequence one at a time; BeginConnect runs only after an OK,
        /// otherwise TryConnect's result is returned.
        /// </summary>
        private ConnectResult2 EnsureConnected()
        {
            ConnectResult2 result = default;
            lock (connectionLock)
            {
                result = TryConnect(true);

                if (result == ConnectResult2.OK)
                {
                    result = BeginConnect();
                }

                return result;
            }
        }

        #endregion

        #region Client data source


        /// <summary>
        /// Start the connection retry timer
        /// </summary>
        private void StartConnectWait(TimerCallback? callback, object? state = null)
        {
            // A second call while the timer exists is ignored, so the callback and state from the
            // first call stay in effect.
            if (connectWaitTimer != null)
            {
                return;
            }

            // In design mode no timer is created and isEncrypted is left unchanged.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                isEncrypted = true;
                // First fires after ConnectionDelay milliseconds, then every 5000 ms until
                // StopConnectWait disposes it.
                connectWaitTimer = new Timer(callback, state, ConnectionDelay, 5000);

                // ConnectionDelay is in milliseconds for the timer, so dividing by 1000 gives
                // seconds, e.g. 10000 becomes 10.
                notificationLogic.UpdateNotificationMessage(String.Format(TextsCF.WaitingForConnectionToServer.GetTranslation(), Url), ConnectionDelay / 1000, false);
            }
        }

        /// <summary>
        /// Stops the connection retry timer
        /// </summary>
        private void StopConnectWait()
        {
            // The flag is cleared even when no timer exists, so a later TryConnect(true) is no
            // longer blocked.
            isEncrypted = false;
            if (connectWaitTimer == null)
            {
                return;
            }
            connectWaitTimer.Dispose();
            connectWaitTimer = null;
        }

        private void StartReconnectTimer()
        {
            if (reconnectTimer != null)
            {
                return;
            }

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                // Due in 10 seconds with no period; OnReconnectTimer rearms it through
                // RestartReconnectTimer.
                reconnectTimer = new Timer(OnReconnectTimer, null, 10000, Timeout.Infinite);
            }
        }

        private void RestartReconnectTimer()
        {
            if (reconnectTimer != null)
            {
                // Once the source is disposed the timer is not rearmed, which ends the retry
                // cycle.
                if (!m_IsDisposed)
                {
                    reconnectTimer.Change(10000, Timeout.Infinite);
                }
            }
        }

        private void StopReconnectTimer()
        {
            if (reconnectTimer != null)
            {
                reconnectTimer.Dispose();
                reconnectTimer = null;
            }
        }

        /// <summary>
        /// Retries only while a read is pending and the client is not active. OK clears
        /// isReadPending; ConnectionFailed leaves it set so the next tick retries; ProcessFailed,
        /// returned while a connection wait is active, also clears it. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void OnReconnectTimer(object? state)
        {
            try
            {
                if (!isReadPending || isClientActive)
                {
                    return;
                }

                //Connection was not signaled as successful, retry
                log.InfoFormat("{0} : DataSourceOpcUa.doStartupTasksDelayed : Retrying connection to server", Url);
                ConnectResult2 result = EnsureConnected();

                if (result == ConnectResult2.OK)
                {
                    isReadPending = false;
                    log.InfoFormat("{0} : DataSourceOpcUa.doStartupTasksDelayed : Connection to server successful", Url);
                }
                else if (result == ConnectResult2.ConnectionFailed)
                {
                    log.ErrorFormat("{0} : DataSourceOpcUa.doStartupTasksDelayed : Connection to server failed", Url);
                }
                else if (result == ConnectResult2.ProcessFailed)
                {
                    isReadPending = false;
                    log.InfoFormat("{0} : DataSourceOpcUa.doStartupTasksDelayed : Connection to server successful", Url);
                }
            }
            catch (Exception e)
            {
                log.ErrorFormat("{0} : DataSourceOpcUa.doStartupTasksDelayed : Exception {1} while trying to connect to OPC UA server", Url, e.Message);
            }
            finally
            {
                // Runs after early returns and exceptions too, so the check repeats every 10
                // seconds until StopReconnectTimer disposes the timer.
                RestartReconnectTimer();
            }
        }

        #endregion

        #region Report unconnected data
        /* ---
         * The data sources are only asked to connect their data items when a data item
         * is added to the data service and then asked to connect. In situations when the data
         * source cannot be connected at this time these data items may be missed and will not
         * show as available.
         *
         * To remedy this after a start of project these sources are queried after a
         * short delay to see if there are any data items left unconnected, then attempts are
         * made to connect these data items. The timer used is responsible for both actions.
         * ---*/

        /* Report data items that are not known on the remote */
        private void StartItemsCheckTimer()
        {
            // Fires once after 10 seconds; OnItemsCheckTimer rearms it after each report.
            keepAliveTimer = new Timer(OnItemsCheckTimer, null, 10000, Timeout.Infinite);
        }

        private void RestartItemsCheckTimer()
        {
            if (keepAliveTimer == null || m_IsDisposed)
            {
                return;
            }
            keepAliveTimer.Change(10000, Timeout.Infinite);
        }

        private void StopItemsCheckTimer()
        {
            if (keepAliveTimer == null)
            {
                return;
            }
            keepAliveTimer.Dispose();
            keepAliveTimer = null;
        }
        private void OnItemsCheckTimer(object? state)
        {
            ReportUnconnectedDataItems();
            // Rearming only after the report finishes spaces runs 10 seconds apart from the end of
            // each one, so reports do not overlap.
            RestartItemsCheckTimer();
        }
        #endregion

        #region Handle data items

        private void StartWriteTimer()
        {
            if (statusTimer != null)
            {
                return;
            }

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                // Created disarmed, with due time and period both infinite; it fires only after
                // RescheduleWriteTimer sets a due time.
                statusTimer = new System.Threading.Timer(OnWriteTimer, null, Timeout.Infinite, Timeout.Infinite);
            }
        }

        ///Re-triggers the write confirmation delay timer
        private void RescheduleWriteTimer()
        {
            if (statusTimer == null || m_IsDisposed)
            {
                return;
            }
            // Each call pushes the single firing out to 1000 ms from now, so a burst of calls
            // yields one OnWriteTimer call a second after the last.
            statusTimer.Change(1000, Timeout.Infinite);
        }

        private void StopWriteTimer()
        {
            if (statusTimer == null)
            {
                return;
            }
            statusTimer.Dispose();
            statusTimer = null;
        }

        #endregion
        #region Client Data Source Functions

        private bool TryGetValidItemId(string address, out string itemId)
        {
            // Check if this is a valid OPC UA NodeId
            itemId = nodeNameResolver.GetValidDataItemId(address);

            return true;
        }

        /// <summary>
        /// Walks by the index of values, so handles and okValues need at least values.Length
        /// entries. It keeps going after a failure and returns true only when every item was set
        /// and flagged ok.
        /// </summary>
        private bool WriteItemValues(int[] handles, object[] values, bool[] okValues)
        {
            var allOk = true;
            {
                int index = 0;
                while (index < values.Length)
                {
                    if (!WriteItemValue(handles[index], values[index], okValues[index]))
                    {
                        allOk = false;
                    }
                    index++;
                }
            }

            return allOk;
        }

        private bool WriteItemValue(int handle, object value, bool ok)
        {
            // 192 is the OPC Good quality code; values not flagged ok get quality 0, which is Bad.
            const short goodQuality = 192;
            short quality = (ok) ? goodQuality : (short)0;
            // A value flagged not ok is still stored with bad quality, but the method then returns
            // false.
            return SetItemValue(handle, value, quality) && ok;
        }

        private bool SetItemValue(int handle, object value, short quality)
        {
            IDataItem dataItem;
            // The dictionary update and lookup happen under DataItemsDictionaryLock, while
            // SetValueSilent runs after the lock is released, so the item's own handling does not
            // hold the dictionary lock.
            lock (DataItemsDictionaryLock)
            {
                if (!UpdateItemValue(handle, value, quality))
                {
                    return false;
                }

                dataItem = DataItemsDictionary[handle];
            }

            dataItem.SetValueSilent(value, DataItem.DataItemQualityFromOpcQuality(quality));
            return true;
        }

        #endregion
        #region Write completed handling

        /// <summary>
        /// Keeps only the newest pending value per handle. When a value is already pending, its
        /// timer is disposed and removed first, so the later Add into reconnectTimers does not meet
        /// a duplicate key.
        /// </summary>
        private void AddItemValue(int handle, object value)
        {
            lock (registryLock)
            {
                if (!latestValues.ContainsKey(handle))
                {
                    latestValues.Add(handle, value);
                }
                else
                {
                    RemoveStaleTimer(handle);
                    latestValues[handle] = value; // Overwrite the old value that never got written
                }

                // (Re)set confirmation timeout
                reconnectTimers.Add(handle, CreateStaleTimer(handle));
            }
        }

        private System.Threading.Timer CreateStaleTimer(int handle)
        {
            // The handle is passed as the timer state and cast back in OnStaleTimer; the timer
            // fires once after 1000 ms.
            return new System.Threading.Timer(OnStaleTimer, handle, 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Takes no lock itself; callers hold registryLock around it.
        /// </summary>
        private void RemoveStaleTimer(int handle)
        {
            //Cancel timeout timer
            if (!reconnectTimers.ContainsKey(handle))
            {
                return;
            }

            reconnectTimers[handle].Dispose();
            reconnectTimers.Remove(handle);
        }

        /// <summary>
        /// Timeout function. Drops the pending value of the item together with its timer.
        /// </summary>
        private void OnStaleTimer(object? state)
        {
            // The state is the handle boxed by CreateStaleTimer.
            int handle = (int)state!;
            lock (registryLock)
            {
                // Removes the timer and the pending value together under registryLock, so the two
                // collections stay matched per handle.
                RemoveStaleTimer(handle);
                latestValues.Remove(handle);
            }
        }
        #endregion
    }
}
