using System;
using System.Collections.Generic;

namespace Core.Api.DataLog
{
    /// <summary>
    /// Tells about the data logger's entries as they are queued for the database, and hands out
    /// those still waiting.
    /// </summary>
    public interface IDataLogQueueService
    {
        /// <summary>
        /// Gets whether anyone listens to <see cref="DataLogItemQueued"/>, so the logger can skip
        /// building the items when nobody does.
        /// </summary>
        bool DataLogItemQueuedHasSubscribers { get; }

        event EventHandler<DataLogEventArgs> DataLogItemQueued;

        void PublishDataLogItemQueued(object sender, DataLogEventArgs eventArgs);

        /// <summary>
        /// Gets the logged values not yet written to the database.
        /// </summary>
        IReadOnlyList<DataLogItem> GetQueuedItems();
    }
}
