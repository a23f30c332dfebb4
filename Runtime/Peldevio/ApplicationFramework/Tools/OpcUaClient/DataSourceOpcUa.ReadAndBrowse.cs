/*
 * Reads item values through the DA client and registers address descriptors with it.
 * ReadSingleValueAsync and ReadAllDataItemsAsync both go through ReadItemsAsync, and the bulk read
 * hands the returned values and per-item flags on to WriteItemValues. Activate stores an item's
 * activation state and may reconnect the controller. BrowseAddressSpace replaces all data items on
 * the server with retries, then looks up the data types of the returned ids.
 */
using System;
using Opc.Ua;
using Opc.Ua.Client;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa
    {
        private async Task<(bool, object[], bool[])> ReadItemsAsync(int[] itemIds)
        {
            return await this.DaClient.ReadAsync(this.clientConnectionId, itemIds);
        }

        public async Task<(bool ValueRead, object Value, bool Qwc)> ReadSingleValueAsync(
            int dataItemId)
        {
            (bool success, object[] values, bool[] itemSuccess) = await this.ReadItemsAsync(new int[1]
            {
                dataItemId
            });
            // When the whole read fails, the arrays are not touched and (false, null, false) is
            // returned; otherwise the first value and its per-item flag come back, the flag
            // exposed as Qwc.
            return !success ? (false, (object)null, false) : (true, values[0], itemSuccess[0]);
        }

        public async Task<bool> ReadAllDataItemsAsync(int[] itemIds)
        {
            // Only online items are read when some are offline; if that filtering leaves no ids,
            // success is reported without calling the server.
            if (this.hasOfflineItems)
                itemIds = this.GetOnlineCookies(itemIds);
            if (itemIds.Length == 0)
                return true;
            (bool success, object[] values, bool[] qualities) = await this.ReadItemsAsync(itemIds);
            if (!success)
                return false;
            return this.WriteItemValues(itemIds, values, qualities);
        }

        public async Task Activate(BEACTIVETYPE active, int id)
        {
            if (!this.dataItems.TryGetValue(id, out OpcUaDataItem dataItem))
                return;
            dataItem.Active = active;
            this.SetItemActive(dataItem.Active, id, dataItem);
            // The activation state is already stored; the reconnect only runs while connected,
            // with configuration loaded and outside batch activation.
            if (!this.IsControllerConnected || !this.isConfigurationLoaded || this.InBatchActivation)
                return;
            await this.TryConnectControllerAsync(false).ConfigureAwait(false);
        }

        internal async Task<(bool Success, int[] IDs, Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE[] DataTypes)> BrowseAddressSpace(
            OpcUaAddressDescriptors descriptors)
        {
            int[] ids = null;
            Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE[] dataTypes = null;
            int retryCount = 0;
            int? lastFailedCount = null;
            // The loop ends on success, on server disconnect, or after a third failure. For
            // example, attempts one and two fail and each waits five seconds; when attempt three
            // fails, the client is marked inactive with a read pending.
            while (true)
            {
                retryCount++;
                (bool success, int[] itemIds, int failedCount) = await this.DaClient.ReplaceAllDataItemsAsync(this.clientConnectionId, descriptors.Descriptors).ConfigureAwait(false);
                if (success)
                {
                    ids = itemIds;
                    break;
                }

                if (!this.DaClient.IsServerConnected(this.clientConnectionId))
                    return (false, null, null);

                string details = failedCount == 0 ? string.Empty : string.Format(StringResolver.Resolve("", 58406), (object)failedCount);
                string message = string.Concat(StringResolver.Resolve("", 60537), this.Url, StringResolver.Resolve("", 59368), details);
                this.FireServerInfo(ServerInfoType.Error, message);
                // Logs only when the failed count differs from the previous attempt, so identical
                // repeated failures are logged once, while FireServerInfo runs on every failure.
                if (!lastFailedCount.HasValue || lastFailedCount.Value != failedCount)
                {
                    log.Error((object)message);
                    lastFailedCount = failedCount;
                }

                if (retryCount >= 3)
                {
                    this.isClientActive = false;
                    this.isReadPending = true;
                    return (false, null, null);
                }

                await Task.Delay(5000).ConfigureAwait(false);
            }

            // A failed type lookup is only logged; the method still returns success with whatever
            // the out parameter holds.
            if (!this.DaClient.GetBeDataTypes(this.clientConnectionId, ids, out dataTypes))
                log.Error((object)StringResolver.Resolve("", 58543));
            return (true, ids, dataTypes);
        }
    }
}
