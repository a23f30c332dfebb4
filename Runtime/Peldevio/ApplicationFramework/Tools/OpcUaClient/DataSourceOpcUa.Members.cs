using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// The members the other parts of DataSourceOpcUa call and none of them holds.
    /// </summary>
    public partial class DataSourceOpcUa
    {
        private enum LogMessageCategory
        {
            Entry,
            Exit
        }

        private sealed class BatchDataItem
        {
            public int hServer;
            public object value;
            public short quality;
        }

        /// <summary>
        /// One read of a data item: at once, or after its pending write is confirmed.
        /// </summary>
        private sealed class AsyncWriteOperations
        {
            public DataSourceOpcUa owner;
            public int pendingCount;

            public Task<bool> StartSubscriptionAsync() => owner.ReadAllDataItemsAsync(new[] { pendingCount });

            public async Task<bool> StopSubscriptionAsync()
            {
                return await owner.WriteCookieSynchronizedAsync(pendingCount).ConfigureAwait(false)
                    || await StartSubscriptionAsync().ConfigureAwait(false);
            }
        }

        private readonly List<BatchDataItem> _inWrite = new List<BatchDataItem>();

        private bool Stopping;

        private void LogVerbose(LogMessageCategory category, params object[] details)
        {
            log.Debug(category + " " + string.Join(" ", details));
        }

        private void LogWarning(LogMessageCategory category, params object[] details)
        {
            log.Warn(category + " " + string.Join(" ", details));
        }

        /// <summary>
        /// Writes the batched values to the server.
        /// </summary>
        private async Task WriteToOpcDevice()
        {
            BatchDataItem[] items = _inWrite.ToArray();
            _inWrite.Clear();
            if (items.Length > 0)
                await WriteItemsAsync(items.Select(item => item.hServer).ToArray(), items.Select(item => item.value).ToArray()).ConfigureAwait(false);
        }

        /// <summary>
        /// Writes the pending values of the given items.
        /// </summary>
        private Task<bool> WriteItemsAsync(int[] itemIds)
        {
            int[] pendingIds = itemIds.Where(pendingValues.ContainsKey).ToArray();
            return WriteItemsAsync(pendingIds, pendingIds.Select(id => pendingValues[id]).ToArray());
        }

        /// <summary>
        /// The write confirmation delay is over: reads back every written value that is not confirmed yet.
        /// </summary>
        private async void OnWriteTimer(object state)
        {
            int[] written;
            lock (registryLock)
                written = latestValues.Keys.ToArray();
            foreach (int dataItemId in written)
                await WriteCookieSynchronizedAsync(dataItemId).ConfigureAwait(false);
        }
    }
}
