/*
 * Handles connection startup and item reads for an OPC UA data source. TryConnect lets only one
 * connect attempt run at a time, calls ConnectAsync and stores the outcome in startupPhase; after
 * a failed attempt, later attempts log at debug level instead of info or error.
 * InitializeConnection, guarded by its own flag, wraps ProcessWriteAsync between Initializing and
 * Initialized server info events. ProcessWriteAsync registers data items, marks the client
 * connected, connects the controller, resets the session and then forwards the given server info.
 * ReadItemValueAsync and ReadGoodItems read item values on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient;

public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
{
    private async Task ProcessWriteAsync(object argument)
    {
        ServerInfoArgs serverInfoArgs = (ServerInfoArgs)argument;

        // When adding data items fails, the method returns before marking the client connected, so
        // the server info in the argument is not forwarded.
        if (!await this.AddDataItemsAsync())
        {
            return;
        }
        this.RestoreActiveStateOnDataItems();
        this.isClientConnected = true;
        await this.TryConnectControllerAsync(true);
        this.ResetSession();
        this.FireUnconnectedDataItems();
        ((IControllerBase)this.DataSourceContainer).FireServerInfo(serverInfoArgs.InfoType, serverInfoArgs.ErrorId, serverInfoArgs.Message);
    }

    private async void InitializeConnection(ServerInfoArgs serverInfoArgs)
    {
        // Changes connectAttempts from 0 to 1 in one atomic step; a call that arrives while an
        // initialization is running sees 1 and returns without firing any event.
        if (Interlocked.CompareExchange(ref this.connectAttempts, 1, 0) != 0)
        {
            return;
        }

        FireServerInfo(ServerInfoType.Initializing,
            TextsCF.DataSourceOpcUa_OnConnected_InitializingInfoMessage.CurrentCultureFormat(new object[] { DataSourceContainer.Name }));

        try
        {
            try
            {
                await this.ProcessWriteAsync(serverInfoArgs);
            }
            catch (Exception ex)
            {
                // Marks a read as pending after a failure; TryConnect clears this flag only when a
                // later connect succeeds.
                this.isReadPending = true;
                DataSourceOpcUa.log.ErrorFormat(StringResolver.Resolve("\u0017,R", 58153), this.Url, ex.Message);
            }
        }
        finally
        {
            // Runs on success, failure and early return alike, so the guard is released and
            // Initialized follows every Initializing event.
            Interlocked.Exchange(ref this.connectAttempts, 0);
            FireServerInfo(ServerInfoType.Initialized, null);
        }
    }

    public async Task<(bool, double)> ReadItemValueAsync(int itemId)
    {
        // An itemId of 0 is rejected without any read and returns (false, 0.0).
        if (itemId == 0)
        {
            return (false, 0.0);
        }

        bool succeeded = await ReadAllDataItemsAsync(new int[1] { itemId }).ConfigureAwait(continueOnCapturedContext: false);
        if (!succeeded)
        {
            // The second path is tried only when the batch read of this one item fails; if both
            // fail, the result is (false, 0.0).
            succeeded = await WriteCookieSynchronizedAsync(itemId).ConfigureAwait(continueOnCapturedContext: false);
            if (!succeeded)
            {
                return (false, 0.0);
            }
        }

        // Reached only after one of the reads succeeded, so the value is taken from the refreshed
        // item.
        object value = GetValue(itemId);
        double doubleValue = ConvertToDouble(itemId, value);
        return (true, doubleValue);
    }

    private async void TryConnect()
    {
        // Uses the same compare-and-exchange guard as InitializeConnection, but with a separate
        // flag, so a connect and an initialization can run at the same time.
        if (Interlocked.CompareExchange(ref this.m_IsConnectAttemptInProgress, 1, 0) != 0)
        {
            return;
        }

        // If ConnectAsync itself returns Pending, that value is stored in startupPhase unchanged.
        ConnectResult2 connectResult = ConnectResult2.Pending;

        try
        {
            try
            {
                if (this.startupPhase != ConnectResult2.Failed)
                {
                    log.InfoFormat(
                        TextsCF.DataSourceOpcUa_ConnectAsync_InitialDelay,
                        this.Url,
                        this.ConnectionDelay);
                }
                else
                {
                    log.DebugFormat(TextsCF.DataSourceOpcUa_ConnectAsync_FindingServers, this.Url);
                }

                m_ConnectDelayElapsed = true;

                connectResult = await ConnectAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                if (this.startupPhase != ConnectResult2.Failed)
                {
                    log.Error(string.Format(
                        TextsCF.DataSourceOpcUa_ConnectAsync_Error, this.Url), ex);
                }
                else
                {
                    log.Debug(
                        string.Format(
                            TextsCF.DataSourceOpcUa_ConnectAsync_FirstConnectError,
                            this.Url),
                        ex);
                }

                connectResult = ConnectResult2.Failed;
            }
        }
        finally
        {
            Interlocked.Exchange(ref this.m_IsConnectAttemptInProgress, 0);
            // Only Success clears isReadPending and stops the connect wait; a Failed or Pending
            // result leaves both as they were.
            if (connectResult == ConnectResult2.Success)
            {
                log.InfoFormat(
                    TextsCF.DataSourceOpcUa_ConnectAsync_Success, this.Url);
                this.isReadPending = false;
                this.StopConnectWait();
            }

            // Stored in the finally block, so a Failed result sets the debug-level logging used by
            // the next attempt.
            this.startupPhase = connectResult;
        }
    }

    private async void ReadGoodItems()
    {
        List<int> itemIds = new List<int>(1000);
        // The IDs are copied while the lock is held, so ReadItemsAsync runs without holding
        // DataItemsDictionaryLock.
        lock (DataItemsDictionaryLock)
        {
            itemIds.AddRange(DataItemsDictionary
                .Where(keyValuePair => keyValuePair.Value.Quality == DataQuality.Good)
                .Select(keyValuePair => keyValuePair.Key));
        }

        if (itemIds.Count > 0)
        {
            await ReadItemsAsync(itemIds.ToArray());
        }
    }
}
