/*
 * Connects the OPC UA data source to its controller and registers the configured data items with
 * it. AddDataItemsAsync rebuilds the address descriptors, clears earlier registrations and caches,
 * and asks the server for one cookie and data type per item, in the same order as DataItems.
 * TryConnectControllerAsync runs under connectionLock and calls StopConnectingAsync with the
 * current subscription settings, retrying once with a reset before it reports failure.
 * WriteCookieSynchronizedAsync takes the pending value for an item from latestValues under
 * registryLock, then reads the item back until the value read equals that pending value.
 */
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa, IDataSourceOpc, Core.Api.Lifecycle.IStoppable, IDataItemDataSource, IWriteQueueDataSourceAsync, IWriteQueueDataSource
    {
        public async Task<bool> AddDataItemsAsync()
        {
            if (!HasClientConnection)
                return false;

            // The descriptors are built before anything is cleared, and their index i must match
            // DataItems[i], dataTypes[i] and beDataTypes[i].
            OpcUaAddressDescriptors addressDescriptors = BuildAddressDescriptors();

            RemoveAllDataItems();
            dataItems.Clear();
            ClearItemCaches();

            (bool success, int[] dataTypes, Interop.DataSource.BEDATATYPE[] beDataTypes) =
                                                        await TryGetCookiesAndDataTypesAsync(addressDescriptors).ConfigureAwait(false);

            // On failure every previous registration has already been removed, so the source is
            // left with no items.
            if (!success)
            {
                return false;
            }

            for (int i = 0; i < DataItems.Count; i++)
            {
                int iDataType = dataTypes[i];

                IDataItem dataItem = DataItems[i];
                Interop.DataSource.BEDATATYPE beDataType = beDataTypes[i];

                // A value of 0 marks an item the server could not resolve; its cookie is set to 0
                // and only an error naming its address is logged.
                if (iDataType == 0)
                {
                    dataItem.BeDataItemCookie = 0;

                    OpcUaAddressDescriptor descriptor = addressDescriptors.Descriptors[i];

                    if (descriptor is NodeIdAddressDescriptor nodeAddressDescriptor)
                    {
                        var nodeId = nodeAddressDescriptor.NodeIdValue;

                        string sNodeId = nodeId.ToString();

                        log.ErrorFormat(Resources.Texts.TextsCF.CannotCreateGroupAndOrItem_AddressOfItem_In_, sNodeId, descriptor?.NamespaceValue);
                    }
                    else if (descriptor is BrowseNameAddressDescriptor browseNameAddressDescriptor)
                    {
                        string browseName = browseNameAddressDescriptor.BrowseName;
                        log.ErrorFormat(Resources.Texts.TextsCF.CannotCreateGroupAndOrItem_AddressOfItem_In_, browseName, descriptor?.NamespaceValue);
                    }
                    else
                    {
                        string sName = descriptor?.ToString();

                        log.ErrorFormat(Resources.Texts.TextsCF.CannotCreateGroupAndOrItem_AddressOfItem_In_, sName, descriptor?.NamespaceValue);
                    }

                    continue;
                }

                // Each item starts with the converted default of 0 and Doubtful quality until real
                // data arrives.
                VariantValue variantValue = ConvertItemValue(0, beDataType);
                variantValue.Quality = Core.Api.DataSource.DataQuality.Doubtful;

                AddDataItem(iDataType, dataItem);

                // The same number from dataTypes is used as the dictionary key, the registration
                // id and the item's cookie.
                dataItems.Add(iDataType,
                                    new OpcUaDataItem()
                                    {
                                        Value = variantValue,
                                        UpdateRate = dataItem.UpdateRate,
                                        Active = Interop.DataSource.BEACTIVETYPE.BEACTIVE_NONE,
                                        DataType = beDataType
                                    });

                dataItem.BeDataItemCookie = iDataType;

                UpdateInternalActiveState(dataItem, GetActive(iDataType));
            }

            return true;
        }

        public async Task ConnectControllerAsync()
        {
            try
            {
                // The bool result is ignored here; callers can only see success through the
                // registered items.
                await AddDataItemsAsync().ConfigureAwait(false);

            }
            finally
            {
                // Runs in finally, so the attempt counter goes back to 0 even when adding items
                // fails or throws.
                Interlocked.Exchange(ref connectAttempts, 0);
            }
        }

        public async Task<bool> TryConnectControllerAsync(bool ResetSubscriptions)
        {
            // The connection is not attempted when IsControllerConnected is false or the
            // application is shutting down.
            if (!IsControllerConnected || PeldevioApplication.IsShuttingDown)
                return false;

            // In simulation mode this reports success without taking the lock or contacting the
            // server.
            if (PeldevioApplication.IsInDataSourceSimulationMode)
                return true;

            await connectionLock.WaitAsync().ConfigureAwait(false);
            try
            {
                List<int> monitoredItemIds = pendingItems.Keys.ToList();
                List<int> subscriptionIds = activeItems.Keys.ToList();

                // The three arrays come from the same subscriptionSettings.Values, so index k in
                // each one describes the same subscription.
                double[] publishingIntervals = subscriptionSettings.Values.Select(setting => setting.PublishingInterval).ToArray();
                double[] samplingIntervals = subscriptionSettings.Values.Select(setting => setting.SamplingInterval).ToArray();
                uint[] queueSizes = subscriptionSettings.Values.Select(setting => setting.QueueSize).ToArray();

                (bool success, int result) = await StopConnectingAsync(ResetSubscriptions, monitoredItemIds, subscriptionIds, publishingIntervals,
                                                                                                         samplingIntervals, queueSizes).ConfigureAwait(false);
                if (success)
                    return true;

                (success, result) = await StopConnectingAsync(true, monitoredItemIds, subscriptionIds, publishingIntervals,
                                                                                   samplingIntervals, queueSizes).ConfigureAwait(false);
                if (success)
                    return true;

                string message;
                // Codes other than 0 and the three listed values get the error-code message and
                // set isReadPending; those four values get the generic cannot-connect message.
                if (result != 0 && result != unchecked((int)0x80004005) &&
                                                                result != unchecked((int)0x80AD0000) &&
                                                                              result != unchecked((int)0x80AE0000))
                {
                    message = string.Format(Resources.Texts.TextsCF.ErrorCode_DoubleColon_Cannot, result, Url);

                    isReadPending = true;
                }
                else
                {
                    message = string.Format(Resources.Texts.TextsCF.CannotConnect_Server_DestinationId_, result, Url);
                }

                log.Error(message);

                ((IControllerBase)DataSourceContainer).FireServerInfo(ServerInfoType.CommunicationFailure, Convert.ToInt32(clientConnectionId), message);

                return false;
            }
            finally
            {
                connectionLock.Release();
            }
        }

        private async Task<bool> WriteCookieSynchronizedAsync(int DataItemId)
        {
            object expectedValue;
            // The pending value is removed together with its stale timer, so a second call for the
            // same id returns false until a new value is stored.
            lock (registryLock)
            {
                if (!latestValues.ContainsKey(DataItemId))
                    return false;

                expectedValue = latestValues[DataItemId];

                RemoveStaleTimer(DataItemId);
                latestValues.Remove(DataItemId);
            }

            // An offline item counts as done and is not read back.
            if (GetOffline(DataItemId))
                return true;

            // The budget drops by 50 on each failed match, so there are at most 20 reads; after
            // the 20th mismatch it reaches 0 and the loop ends.
            int remainingWaitMs = 1000;

            while (true)
            {
                (bool success, object data, bool active) = await ReadSingleValueAsync(DataItemId);

                if (!success)
                    return false;

                // The value read is written out only when it equals the pending value taken from
                // latestValues, so older data is never written.
                if (data.Equals(expectedValue))
                    return WriteItemValue(DataItemId, data, active);

                // wait til we get a notify with new data
                remainingWaitMs -= 50;

                Thread.Sleep(50);

                if (remainingWaitMs <= 0)
                    break;
            }

            return false;
        }
    }
}
