/*
 * Holds one queued write request: the operation kind, an integer cookie, the value to write and
 * its priority, all set by the constructor and left writable afterward.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class WriteQueueItem
	{
		public WriteQueueItem(WriteQueueOperationType operation, int cookie, object value, WriteQueuePriority priority)
		{
			this.Operation = operation;
			this.Cookie = cookie;
			this.Value = value;
			this.Priority = priority;
				}
				
		public WriteQueueOperationType Operation { get; set; }
		public int Cookie { get; set; }
		public object Value { get; set; }
		public WriteQueuePriority Priority { get; set; }
	}
}
