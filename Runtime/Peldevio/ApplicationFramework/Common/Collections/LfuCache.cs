/*
 * A fixed-capacity cache that evicts the entry with the fewest hits. A dictionary maps each key to
 * its node in a linked list ordered by ascending hit count, which puts the eviction candidate at
 * the head. Each lookup raises that entry's count and moves its node forward past nodes with equal
 * or lower counts. Add checks for the key through TryGetValue, so adding also counts as a lookup
 * toward aging.
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Collections
{
    public class LfuCache<TKey, TValue>
    {
        /// <summary>
        /// Gives direct access to a key's list node, so lookups never scan the list.
        /// </summary>
        readonly Dictionary<TKey, LinkedListNode<CacheNode>> cacheMap;
        readonly LinkedList<CacheNode> nodes = new LinkedList<CacheNode>();

        readonly int capacity;
        /// <summary>
        /// Counts lookups since the last aging pass.
        /// </summary>
        int hit;
        readonly int AGE_POLICY;

        public LfuCache(int size) : this(size, null) { }
        public LfuCache(int size, IEqualityComparer<TKey> equalityComparer) : this(size, 1000, equalityComparer) { }

        public LfuCache(int size, int agePolicy, IEqualityComparer<TKey> equalityComparer)
        {
            AGE_POLICY = agePolicy;
            capacity = size;

            if (equalityComparer == null)
            {
                cacheMap = new Dictionary<TKey, LinkedListNode<CacheNode>>();
            }
            else
            {
                cacheMap = new Dictionary<TKey, LinkedListNode<CacheNode>>(equalityComparer);
            }
        }

        IEnumerable<LinkedListNode<CacheNode>> Nodes
        {
            get
            {
                for (LinkedListNode<CacheNode> current = nodes.First; current != null; current = current.Next)
                {
                    yield return current;
                }
            }
        }

        /// <summary>
        /// Yields the given node and every node after it; counts only grow on a hit, so the new
        /// position can only lie ahead.
        /// </summary>
        IEnumerable<LinkedListNode<CacheNode>> NodesAfter(LinkedListNode<CacheNode> node)
        {
            for (LinkedListNode<CacheNode> current = node; current != null; current = current.Next)
            {
                yield return current;
            }
        }

        public void Add(TKey key, TValue val)
        {
            TValue temp;

            // An existing key keeps its old value, but the check still counts as a hit on it.
            if (TryGetValue(key, out temp) == false)
            {
                var cacheItem = new CacheNode { CacheKey = key, CacheValue = val, FrequencyCacheHit = 1 };

                // If cache limit reached, we will first find the LFU item, remove it and then add new item
                if (nodes.Count == capacity)
                {
                    // The key is read from the head before RemoveFirst detaches it.
                    cacheMap.Remove(nodes.First.Value.CacheKey);
                    nodes.RemoveFirst();
                }

                // Find the right location to add cache node
                LinkedListNode<CacheNode> cacheNode;

                // Placing the item after the last node with a count of at most 1 puts it behind
                // older ties; with no such node, it goes to the front.
                LinkedListNode<CacheNode> position = Nodes.LastOrDefault(n => (n.Value.FrequencyCacheHit <= cacheItem.FrequencyCacheHit));

                if (position == null)
                {
                    cacheNode = nodes.AddFirst(cacheItem);
                }
                else
                {
                    cacheNode = nodes.AddAfter(position, cacheItem);
                }

                cacheMap[key] = cacheNode;
            }
        }

        public bool TryGetValue(TKey key, out TValue val)
        {
            // With the default 1000, the pass runs at the start of the 1002nd lookup. Every count
            // drops by one, so the order is unchanged.
            if (hit > AGE_POLICY)
            {
                foreach (var agedNode in cacheMap.Values)
                {
                    agedNode.Value.FrequencyCacheHit--;
                }
                hit = 0;
            }
            hit++;

            LinkedListNode<CacheNode> node;

            if (cacheMap.TryGetValue(key, out node) == false)
            {
                val = default(TValue);
                return false;
            }

            CacheNode cacheNode = node.Value;

            cacheNode.FrequencyCacheHit++;

            // Last cannot throw because the node matches itself. For counts [2,3,3,5], a node
            // going from 2 to 3 moves after the second 3.
            LinkedListNode<CacheNode> position = NodesAfter(node).Last(n => (n.Value.FrequencyCacheHit <= cacheNode.FrequencyCacheHit));
            if (position != node)
            {
                nodes.Remove(node);
                nodes.AddAfter(position, node);
            }

            val = cacheNode.CacheValue;
            return true;
        }

        private class CacheNode
        {
            public TKey CacheKey { get; set; }
            public TValue CacheValue { get; set; }
            public int FrequencyCacheHit { get; set; }
        }
    }
}
