namespace Peldevio.ApplicationFramework.Interfaces
{
	/// <summary>
	/// Common interface for write queues
	/// </summary>
	public interface IDataSourceWriteQueue
	{
	    /// <summary>
        /// Adds to this item.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="cookie">The cookie.</param>
        /// <param name="value">The value.</param>
        /// <param name="priority">The priority.</param>
        void Add(WriteQueueOperationType operation, int cookie, object value, WriteQueuePriority priority = WriteQueuePriority.Normal);
    }
}
