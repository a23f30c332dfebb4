/*
 * Connects this data source through DaClient, swaps its subscriptions, and flushes queued writes
 * to the controller. StartConnectingAsync turns the client's boolean connect result into a
 * ConnectResult2. StopConnectingAsync removes either every subscription or a listed set, then
 * subscribes a new set, and raises a timed-out server event if either step fails. The write queue
 * flush drains pendingValues while holding batchLock, picks how to write from connectionState, and
 * then resets connectionState to NoWriteWrite.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Source
    /// </summary>
    public partial class DataSourceOpcUa : OpcClient.DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
    {
        #region private method

        private async Task<ConnectResult2> StartConnectingAsync()
        {
            // Convert.ToUInt32 throws OverflowException for negative limits instead of wrapping
            // them.
            bool connectionStatus = await DaClient.ConnectAsync(clientConnectionId, EncryptedUserName, EncryptedPassword,
                                                            Convert.ToUInt32(MaxSubscriptions), Convert.ToUInt32(MaxSubscriptionItems),
                                                            effectiveUpdateRate).ConfigureAwait(false);

            return (connectionStatus == true) ? ConnectResult2.Success : ConnectResult2.Failed;
        }


        /// <summary>
        /// The second tuple element carries the subscribe call's recursive try count, not a
        /// ConnectionState value.
        /// </summary>
        private async Task<(bool rtnStatus, int connectionState)> StopConnectingAsync(bool unsubscribeAll, List<int> itemIdsToRemove, List<int> itemIdsToAdd,
                                                                                      double[] itemIntervals, double[] itemQueueSizes, uint[] itemFlags)
        {
            bool rtnStatus = false;

            if (unsubscribeAll == true)
            {
                //Unsubscribe all
                rtnStatus = await DaClient.UnSubscribeAllAsync(clientConnectionId);
            }
            else
            {
                // The count is passed separately from the array, so an empty list still makes the
                // call, with zero.
                rtnStatus = await DaClient.UnSubscribeAsync(clientConnectionId, itemIdsToRemove.ToArray(), Convert.ToUInt32(itemIdsToRemove.Count));
            }

            // Subscribing goes ahead even when unsubscribing failed. The interval, queue size and
            // flag arrays pass through unchanged, while the count comes from itemIdsToAdd. The
            // returned serverError is dropped.
            var (blResult, iRecursiveTries, serverError) = await DaClient.SubscribeAsync(clientConnectionId, itemIdsToAdd.ToArray(),
                                                                      itemIntervals, itemQueueSizes, itemFlags, Convert.ToUInt32(itemIdsToAdd.Count)).ConfigureAwait(false);

            // Both the unsubscribe and the subscribe must succeed for true to be returned;
            // otherwise the timed-out status event fires.
            bool result = rtnStatus && blResult;

            if (result == false)
            {
                this.FireServerInfo(ServerInfoType.ISSConnectionTimedOut, null);
            }

            return (result, iRecursiveTries);
        }

        #endregion Connecting methods

        #region Write Queue methods

        /// <summary>
        /// WriteQueue Async for UAWrapper protocal
        /// </summary>
        async Task IWriteQueueDataSourceAsync.WriteQueueAsync()
        {
            // Returning before taking the lock leaves queued values and the mode untouched for a
            // later flush.
            if (!this.IsControllerConnected)
            {
                return;
            }

            await this.batchLock.WaitAsync().ConfigureAwait(false);

            try
            {
                if (this.pendingValues.Count != 0)
                {
                    if (this.connectionState == ConnectionState.WriteThenRead)
                    {
                        // In this mode only the queued item ids are handed to WriteItemsAsync, and
                        // their values are not.
                        int[] arrayWriteToHardWareTag = new int[this.pendingValues.Count];
                        this.pendingValues.Keys.CopyTo(arrayWriteToHardWareTag, 0);

                        await this.WriteItemsAsync(arrayWriteToHardWareTag);
                    }

                    if (this.connectionState == ConnectionState.WriteReverseOnRead)
                    {
                        int[] arrayWriteToHardWareTag = new int[this.pendingValues.Count];
                        object[] arrayWriteToHardWareData = new object[this.pendingValues.Count];
                        // The two arrays are paired by index, which relies on Keys and Values
                        // enumerating in the same order.
                        this.pendingValues.Values.CopyTo(arrayWriteToHardWareData, 0);
                        this.pendingValues.Keys.CopyTo(arrayWriteToHardWareTag, 0);

                        //First write the data to controller 
                        await this.WriteItemsAsync(arrayWriteToHardWareTag, arrayWriteToHardWareData);
                    }
                }
                // This line is reached only if the writes return without throwing. An exception
                // leaves the queue and mode intact, while finally still releases the lock.
                this.pendingValues.Clear();
                this.connectionState = ConnectionState.NoWriteWrite;
            }
            finally
            {
                this.batchLock.Release();
            }
        }
        #endregion Write Queue methods
    }
}
