using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DataLog;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Tool-layer implementation of <see cref="IDataLogQueueService"/>.
    /// </summary>
    public class DataLogQueueService : IDataLogQueueService
    {
        /// <summary>
        /// This may be null; GetQueuedItems then returns an empty list instead of calling it.
        /// </summary>
        private readonly Func<IReadOnlyList<DataLogItem>> _fetchQueue;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataLogQueueService"/> class.
        /// </summary>
        /// <param name="fetchQueue">The queue-fetch delegate.</param>
        public DataLogQueueService(Func<IReadOnlyList<DataLogItem>> fetchQueue)
        {
            _fetchQueue = fetchQueue;
        }

        /// <inheritdoc />
        public bool DataLogItemQueuedHasSubscribers => DataLogItemQueued != null;

        /// <inheritdoc />
        public event EventHandler<DataLogEventArgs> DataLogItemQueued;

        /// <inheritdoc />
        public void PublishDataLogItemQueued(object sender, DataLogEventArgs eventArgs)
        {
            // The handler is read once, so a subscriber that unsubscribes during the call cannot
            // cause a null invocation. Publishing with no subscribers does nothing.
            DataLogItemQueued?.Invoke(sender, eventArgs);
        }

        /// <inheritdoc />
        public IReadOnlyList<DataLogItem> GetQueuedItems()
        {
            // Every call runs the delegate again, so callers get whatever the source holds at that
            // moment.
            return _fetchQueue != null ? _fetchQueue() : Array.Empty<DataLogItem>();
        }
    }
}
