using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    // The WriteQueueBatcher class is used to batch queue items into a set of batches that can be written together.
    // Each batch holds all normal priority items and at most 5 low priority items.
    // Only MemWrite-operations (poke) are aggregatable.
    // Low priority items are included if they are the next in line to send, despite their low priority.
    internal static class WriteQueueBatcher
    {
        /// <summary>
        /// Removes the taken items from writeQueue and returns them in send order. The caller's
        /// list is changed in place and is not locked here.
        /// </summary>
        internal static WriteQueueItem[] TakeNextBatch(List<WriteQueueItem> writeQueue)
        {
            // An empty queue returns an empty array. A single item is returned as it is, whatever
            // its priority, and the grouping below is skipped.
            if (writeQueue.Count <= 1)
            {
                var batch = writeQueue.ToArray();
                writeQueue.Clear();
                return batch;
            }
            // Normal items go first, then up to five of whatever items are left, so one batch can
            // hold more than five items in total.
            var result = new List<WriteQueueItem>();
            AddAllNormalPriorityItems(writeQueue, result);
            AddMaximumFiveLowPriorityItems(writeQueue, result);
            return result.ToArray();
        }

        private static void AddAllNormalPriorityItems(List<WriteQueueItem> writeQueue, List<WriteQueueItem> result)
        {
            // Starts from the earliest normal item. If none exists, the queue is left untouched
            // for the low-priority step.
            var normalItem = writeQueue.FirstOrDefault(item => item.Priority == WriteQueuePriority.Normal);
            if (normalItem == null)
                return;
            // The first item is taken out of the queue, so the Where below sees only the items
            // after it that are still queued.
            writeQueue.Remove(normalItem);
            // This query is lazy and reads writeQueue during the loop, so the queue must not be
            // changed until the loop ends.
            var normalItems = writeQueue.Where(nextItem => nextItem.Priority == WriteQueuePriority.Normal);
            foreach (var nextItem in normalItems)
            {
                // Only neighbouring normal items are merged. For example, MemWrite A, MemWrite A,
                // Write B, MemWrite A gives three entries, not two.
                if (!IsAggregatable(normalItem, nextItem))
                {
                    // The finished item is added before the next one becomes current, so the order
                    // of normal items is kept.
                    result.Add(normalItem);
                    // Continue loop with next item.
                    normalItem = nextItem;
                }
                else
                {
                    // Current normalItem can be aggregated with this next item.
                    normalItem.Value = new VariantValue(normalItem.Value) + new VariantValue(nextItem.Value);
                    // The nextItem can be removed.
                }
            }
            // The last current item is never added inside the loop, so it is added here. This also
            // covers the case where there was only one normal item.
            result.Add(normalItem);
            // Here all normal priority items are handled.
            writeQueue.RemoveAll(item => item.Priority == WriteQueuePriority.Normal);
        }

        /// <summary>
        /// Runs after all normal items are removed, so this step takes the oldest remaining
        /// non-normal items in queue order.
        /// </summary>
        private static void AddMaximumFiveLowPriorityItems(List<WriteQueueItem> writeQueue, List<WriteQueueItem> result)
        {
            // A limit of 5 means a queue with seven leftover items sends five now and leaves two
            // for the next batch.
            const int maxLowPriorityItems = 5;
            // Stops early when the queue runs out, so fewer than five items, or none, is a valid
            // result.
            for (var count = 0; writeQueue.Any() && (count < maxLowPriorityItems); count++)
            {
                // Items are taken from the front so queue order is kept. Each item is added before
                // it is removed.
                result.Add(writeQueue.First());
                writeQueue.RemoveAt(0);
            }
        }

        /// <summary>
        /// Two items can merge only if both are MemWrite and their Cookie values are equal. Every
        /// other operation pair is always sent separately.
        /// </summary>
        private static bool IsAggregatable(WriteQueueItem currentItem, WriteQueueItem nextItem)
        {
            if ((currentItem.Operation == WriteQueueOperationType.MemWrite) && (nextItem.Operation == WriteQueueOperationType.MemWrite))
            {
                return currentItem.Cookie == nextItem.Cookie;
            }
            return false;
        }
    }
}
