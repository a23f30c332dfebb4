using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using log4net;
using Opc.Ua;
using Opc.Ua.Client;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// The OpcUaSubscriptionManager contains the list of subscriptions and distributes the subscribed items (identified by their cookies) among them
    /// </summary>
    internal class OpcUaSubscriptionManager : IDisposable
    {
        private NodeInfoCache m_NodeIdCache;
        private readonly ConcurrentDictionary<OpcUaSubscription, double> m_SubscriptionIntervalDictionary; // subscription, publishing interval pairs
        private bool m_UseMultipleSubscriptions;
        private bool m_Disposed;
        private uint m_MaxSubscriptionItems;
        private uint m_MaxNumberOfSubscriptions;
        private uint m_ClientConnectionId;
        private double m_HighestCommonPublishingIntervalFallbackValue;
        private OpcUaTypeHelper.DataChangeCallback m_DataChangeCallback;

        public OpcUaSubscriptionManager(Opc.Ua.Client.ISession session, uint clientConnectionId, NodeInfoCache nodeIdCache, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval, OpcUaTypeHelper.DataChangeCallback dataChangeCallback)
        {
            Session = session;
            m_ClientConnectionId = clientConnectionId;
            m_NodeIdCache = nodeIdCache;
            m_MaxNumberOfSubscriptions = maxNumberOfSubscriptions;
            m_MaxSubscriptionItems = maxSubscriptionItems;
            m_HighestCommonPublishingIntervalFallbackValue = commonPublishingInterval;
            m_DataChangeCallback = dataChangeCallback;
            m_UseMultipleSubscriptions = false;
            m_SubscriptionIntervalDictionary = new ConcurrentDictionary<OpcUaSubscription, double>();
        }
        
        #region Non public Methods
        #region Dispose
        /// <summary>
        /// Dispose this object.
        /// </summary>
        public void Dispose()
        {
            // Dispose only removes subscriptions locally and sends nothing to the server.
            // DisposeAsync disposes each subscription instead.
            if (m_Disposed) return;

            m_Disposed = true;
            CleanupLocal();
        }

        /// <summary>
        /// Dispose this object asynchronously. All subscriptions are removed and disposed.
        /// m_Disposed is set first as a re-entrancy guard, so subsequent calls are no-ops.
        /// </summary>
        /// <returns></returns>
        public async ValueTask DisposeAsync()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                await DisposeAllSubscriptionsAsync().ConfigureAwait(false);
            }
        }

        private Opc.Ua.Client.ISession Session { get; set; }
        #endregion
        #region Subscription Management
        #region  Public Methods

        /// <summary>
        /// Subscribes to tags. Items whose cookies are already handled by a subscription are skipped and reported as successful.
        /// </summary>
        /// <param name="cookies">
        /// The cookies. The subscribeResults correlate to the inputs by array index.
        /// </param>
        /// <param name="publishingIntervals">The publishing intervals in milliseconds.</param>
        /// <param name="samplingIntervals">The sampling intervals in milliseconds.</param>
        /// <param name="queueSizes">The queue sizes for each monitored item.</param>
        /// <param name="count">The number of items to subscribe (Length of input arrays).</param>
        /// <param name="subscribeResults">On completion, the results of each entry in cookies, correlated by index.
        /// 0 indicates sucess, other values failure codes. Check StatusCode class for failure description if needed</param>
        /// <returns>
        /// 0 if successful.
        /// </returns>
        internal async Task<int> SubscribeAsync(int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
        {
            // With nothing to subscribe, subscribeResults isn't touched.
            if (count == 0)
            {
                return 0;
            }

            SubscriptionItemData[] items = new SubscriptionItemData[count];
            for (uint i = 0; i < count; i++)
            {
                items[i] = new(cookies[i], publishingIntervals[i], samplingIntervals[i], queueSizes[i]);
            }

            // build lookup: cookie value → array index, used to write results back after processing
            var cookieIndexMap = BuildCookieToIndexMap(cookies, count);

            // Initialise all results to 0 (success). Already-subscribed items keep 0 (treated as success).
            // The results of the items that are actually subscribed are written back once the subscribe completes.
            for (uint i = 0; i < count; i++)
            {
                subscribeResults[i] = 0;
            }

            // The results stay indexed like items, which works here because items mirrors the
            // caller's arrays one to one.
            SubscriptionItemData[] working = RemoveItemsAlreadyInSubscription(items, subscribeResults);
            // If every cookie is already owned by a subscription, the call succeeds without
            // contacting any subscription.
            if (working.Length == 0)
            {
                return 0;
            }

            // Sort descending by publishing interval so that items with higher intervals are processed first.
            Array.Sort(working, (a, b) => b.PublishingInterval.CompareTo(a.PublishingInterval));

            // Because the input is sorted, single-subscription mode sees equal intervals as one
            // contiguous run and can group them.
            return await SubscribeNewItemsAsync(working, subscribeResults, cookieIndexMap);
        }

        /// <summary>
        /// Subscribes the new items, either in one subscription per publishing interval or spread over multiple subscriptions
        /// using the common publishing interval, and writes the results back to the caller's result array.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="originalSubscribeResults">The original subscribe results.</param>
        /// <param name="cookieIndexDictionary">The cookie index dictionary.</param>
        /// <returns>
        /// 0 if successful.
        /// </returns>
        private async Task<int> SubscribeNewItemsAsync(SubscriptionItemData[] items,
            int[] originalSubscribeResults, Dictionary<int, int> cookieIndexDictionary)
        {
            uint itemsCount = (uint)items.Length;
            int[] subscribeResults = new int[itemsCount];
            int res;

            if (m_UseMultipleSubscriptions)
            {
                // multiple subscriptions allow each separate subscription to be responsible for different groups
                res = await SubscribeInMultipleSubscriptionsAsync(items, subscribeResults);
            }
            else
            {
                res = await SubscribeInSingleSubscriptionAsync(items, subscribeResults);
            }

            // write the results back to the positions of the caller's cookies
            for (uint i = 0; i < itemsCount; i++)
            {
                // Duplicate cookies are mapped to their first index, so only that position
                // receives the result.
                if (cookieIndexDictionary.TryGetValue(items[i].Cookie, out int index))
                {
                    originalSubscribeResults[index] = subscribeResults[i];
                }
            }

            if (res == -2147467259) // E_FAIL, error creating new subscriptions
            {
                // use the common publishing interval from now on
                m_UseMultipleSubscriptions = true;
            }
            return res;
        }

        /// <summary>
        /// Subscribes in a single subscription per publishing interval: either reuses an existing subscription that has capacity,
        /// or creates a new one if none exist.
        /// </summary>
        /// <param name="items">The items to subscribe.</param>
        /// <param name="subscribeResults">Results to be filled back.</param>
        /// <returns>0 on success.</returns>
        private async Task<int> SubscribeInSingleSubscriptionAsync(SubscriptionItemData[] items, int[] subscribeResults)
        {
            uint itemsCount = (uint)items.Length;
            int res = 0;
            // Each distinct publishing interval gets its own matching OPC UA subscription.
            // Items with the same interval can safely share one subscription.
            for (uint offset = 0; offset < itemsCount;)
            {
                var start = offset;
                double publishingInterval = items[offset].PublishingInterval;
                // The scan starts at the first item of a group and stops at the first item with a
                // different interval, or once the group holds m_MaxSubscriptionItems items. With a
                // limit of 2 and intervals 1000, 1000, 1000, 500, the groups are [0..2), [2..3)
                // and [3..4). This relies on the items being sorted by interval, so equal
                // intervals sit next to each other.
                while (++offset < itemsCount && items[offset].PublishingInterval == publishingInterval)
                {
                    // we do not want to add over the maximum number of items to a subscription
                    if (offset - start >= m_MaxSubscriptionItems)
                    {
                        break;
                    }
                }
                var subscription = GetExistingSubscription(publishingInterval, offset - start);
                // When no subscription with this interval has room for the whole group, a new one
                // is created for it.
                if (subscription == null)
                {
                    subscription = await NewSubscriptionAsync(publishingInterval).ConfigureAwait(false);
                    if (subscription == null)
                    {
                        return -2147467259;// E_FAIL, error creating new subscriptions
                    }
                }

                res = await SubscribeBatchAsync(subscription, items, start, offset - start, subscribeResults).ConfigureAwait(false);
                if (res != 0)
                {
                    return res;
                }
            }
            return res;
        }

        /// <summary>
        /// Subscribes in multiple subscriptions with the common publishing interval, filling up existing subscriptions
        /// and creating additional ones when the existing ones can't accept more items.
        /// </summary>
        /// <param name="items">The items to subscribe.</param>
        /// <param name="subscribeResults">Results to be filled back.</param>
        /// <returns>0 on success.</returns>
        private async Task<int> SubscribeInMultipleSubscriptionsAsync(SubscriptionItemData[] items, int[] subscribeResults)
        {
            uint itemsCount = (uint)items.Length;
            uint maxNumItemsToSubscribe;
            OpcUaSubscription subscription;
            for (uint offset = 0; offset < itemsCount;)
            {
                // Every subscription in this mode shares the fallback interval, so the one with
                // the most room is filled first.
                subscription = GetLargestExistingSubscription(m_HighestCommonPublishingIntervalFallbackValue, out maxNumItemsToSubscribe);
                if (subscription == null)
                {
                    // No existing subscription. Create a new one sized to fit all remaining items,
                    // capped at the per-subscription item limit.
                    maxNumItemsToSubscribe = (uint)Math.Min(itemsCount - offset, m_MaxSubscriptionItems);
                    subscription = await NewSubscriptionAsync(m_HighestCommonPublishingIntervalFallbackValue).ConfigureAwait(false);
                    if (subscription == null)
                    {
                        return -2147467259;// E_FAIL, error creating new subscriptions
                    }
                }
                else
                {
                    // An existing subscription takes only as many items as it has room for. Any
                    // remaining items go round the loop again, which either fills another
                    // subscription or creates a new one.
                    maxNumItemsToSubscribe = Math.Min(itemsCount - offset, maxNumItemsToSubscribe);
                }

                var res = await SubscribeBatchAsync(subscription, items, offset, maxNumItemsToSubscribe, subscribeResults).ConfigureAwait(false);
                if (res != 0)
                {
                    return res;
                }
                offset += maxNumItemsToSubscribe;
            }
            return 0;
        }
        #region SubscribeHelpers
        /// <summary>
        /// Unsubscribes the specified items that are represented by the cookies. The cookies are grouped by the subscription
        /// that is responsible for them first. When multiple subscriptions are used, a subscription that becomes empty is also deleted.
        /// </summary>
        /// <param name="cookies">
        /// The cookies (likely the same that were returned by Subscribe).
        /// </param>
        /// <param name="count">
        /// The number of cookies.
        /// </param>
        /// <returns>
        /// 0 if successful.
        /// </returns>
        internal async Task<int> UnSubscribeAsync(int[] cookies, uint count)
        {
            if (count == 0)
            {
                return 0;
            }

            var cookiesBySubscription = GroupCookiesBySubscription(cookies, count);

            int failedStatusCode = 0;
            // Phase 2: UnSubscribe from each subscription in bulk, and clean up subscriptions that became empty
            foreach (var kvp in cookiesBySubscription)
            {
                var subscription = kvp.Key;
                var res = await subscription.UnSubscribeAsync(kvp.Value).ConfigureAwait(false);
                if (res != 0)
                {
                    failedStatusCode = res;
                }

                // Empty subscriptions are deleted only in multi-subscription mode. In single mode,
                // an empty subscription stays available for reuse, or for NewSubscriptionAsync to
                // delete when the limit is reached.
                if (m_UseMultipleSubscriptions && subscription.GetCount() == 0)
                {
                    res = await DeleteSubscriptionAsync(subscription).ConfigureAwait(false);
                    if (res != 0)
                    {
                        failedStatusCode = res;
                    }
                }
                // The cookie list is cleared only after the subscription has used it.
                kvp.Value.Clear();
            }
            cookiesBySubscription.Clear();
            return failedStatusCode;
        }

        /// <summary>
        /// Unsubscribes all items by removing and disposing all subscriptions.
        /// </summary>
        /// <returns>0 if successful.</returns>
        internal async Task<int> UnSubscribeAllAsync()
        {
            return await DeleteAllSubscriptionsAsync().ConfigureAwait(false);
        }
        #endregion

        #endregion
        #region Internal Methods

        /// <summary>
        /// Cleans up all subscription objects locally without sending unsubscribe to the server.
        /// </summary>
        internal void CleanupLocal()
        {
            // The snapshot allows removal while iterating. TryRemove ensures each subscription is
            // cleaned up only once, even if another caller removes it at the same time.
            foreach (var kvp in m_SubscriptionIntervalDictionary.ToArray())
            {
                if (m_SubscriptionIntervalDictionary.TryRemove(kvp.Key, out double _))
                {
                    kvp.Key.CleanupLocal();
                }
            }
        }

        /// <summary>
        /// Updates the session used by the subscriptions, and propagates the change to every child subscription.
        /// Useful when the OPC UA connection needs to be re-established and subscriptions reconnected.
        /// </summary>
        /// <param name="session">The new OPC UA session.</param>
        internal void UpdateSession(Opc.Ua.Client.ISession session)
        {
            // Subscriptions created later receive the new session through this property.
            Session = session;
            var subscriptions = m_SubscriptionIntervalDictionary.ToArray();
            for (int i = 0; i < subscriptions.Length; i++)
            {
                var subscription = subscriptions[i];
                subscription.Key.UpdateSession(session);
            }
        }

        internal void DisableCallbacks()
        {
            // Subscriptions created after this point get a null callback.
            m_DataChangeCallback = null;
            var subscriptions = m_SubscriptionIntervalDictionary.ToArray();
            for (int i = 0; i < subscriptions.Length; i++)
            {
                var subscription = subscriptions[i];
                subscription.Key.DisableCallbacks();
            }
        }
        #endregion
        #region Subscription Helper Methods


        /// <summary>
        /// Builds a dictionary that maps each cookie to its index in the original cookies array.
        /// This makes it easy to write results back to the right position in the subscribeResults array.
        /// </summary>
        /// <param name="cookies">The cookies array.</param>
        /// <param name="count">The number of cookies to index.</param>
        /// <returns>A dictionary mapping cookie → original array index.</returns>
        private Dictionary<int, int> BuildCookieToIndexMap(int[] cookies, uint count)
        {
            var cookieIndexMap = new Dictionary<int, int>();
            for (int i = 0; i < count; i++)
            {
                // When a cookie appears more than once, its first index is kept. Later duplicates
                // are ignored and their result positions keep the initial 0.
                if (!cookieIndexMap.TryGetValue(cookies[i], out _))
                {
                    cookieIndexMap.Add(cookies[i], i);
                }
            }
            return cookieIndexMap;
        }

        /// <summary>
        /// Groups a list of cookies by which subscription is responsible for each one.
        /// Cookies that don't map to any subscription (invalid/old) are skipped silently.
        /// </summary>
        /// <param name="cookies">Cookies provided by caller (or all known cookies).</param>
        /// <param name="count">How many there are.</param>
        /// <returns>The dictionary mapping each subscription → list of cookies it owns locally.</returns>
        private Dictionary<OpcUaSubscription, List<int>> GroupCookiesBySubscription(int[] cookies, uint count)
        {
            // Phase 1: group cookies by which subscription is responsible for them
            var cookiesBySubscription = new Dictionary<OpcUaSubscription, List<int>>();
            for (uint i = 0; i < count; i++)
            {
                int cookie = cookies[i];
                var subscription = SubscriptionResponsibleForCookie(cookie);
                if (subscription == null)
                {
                    continue; // cookie doesn't belong to any known subscription, skip
                }
                if (!cookiesBySubscription.TryGetValue(subscription, out var cookieList))
                {
                    cookieList = new List<int>();
                    cookiesBySubscription.Add(subscription, cookieList);
                }
                cookieList.Add(cookie);
            }
            return cookiesBySubscription;
        }
        /// <summary>
        /// Filters out incoming items whose cookies are already present in one of our subscriptions,
        /// so we don't re-register them unnecessarily. The corresponding entry in the result array gets set to 0 (success)
        /// so the caller knows those tags are fine already.
        /// </summary>
        /// <param name="items">All items from caller.</param>
        /// <param name="subscribeResults">Array to mark skipped ones as 0 (already managed).</param>
        /// <returns>The slimmer array of items that actually need subscribing.</returns>
        private SubscriptionItemData[] RemoveItemsAlreadyInSubscription(SubscriptionItemData[] items, int[] subscribeResults)
        {
            // Phase 1: Exclude items already in a subscription.
            var remainingItems = new List<SubscriptionItemData>(items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                if (SubscriptionResponsibleForCookie(items[i].Cookie) != null)
                {
                    subscribeResults[i] = 0;
                    continue;
                }
                remainingItems.Add(items[i]);
            }
            return remainingItems.ToArray();
        }
        /// <summary>
        /// Helper method to find the subscription responsible for a given cookie. Useful for subscription grouping and management.
        /// </summary>
        /// <param name="cookie"></param>
        /// <returns></returns>
        private OpcUaSubscription SubscriptionResponsibleForCookie(int cookie)
        {
            var subscriptions = m_SubscriptionIntervalDictionary.ToArray();
            for (int i = 0; i < subscriptions.Length; i++)
            {
                var subscription = subscriptions[i];
                var subscriptionObj = subscription.Key;
                if (subscriptionObj.IsResponsibleForCookie(cookie))
                {
                    return subscriptionObj;
                }
            }
            return null;
        }
        /// <summary>
        /// Searches the subscription list for an empty subscription.
        /// </summary>
        /// <returns>The subscription that is empty, or null if none found.</returns>
        private OpcUaSubscription GetExistingEmptySubscription()
        {
            foreach (var kvp in m_SubscriptionIntervalDictionary)
            {
                if (kvp.Key.GetCount() > 0)
                {
                    continue;
                }
                return kvp.Key;
            }
            return null;
        }

        /// <summary>
        /// Finds the subscription with the given publishing interval that has the most room for more items, without exceeding the per-subscription maximum.
        /// Used when m_UseMultipleSubscriptions is true to fill up existing subscriptions before creating new ones.
        /// </summary>
        /// <param name="maxNbrOfItemsToAdd">Output parameter that tells how many more items can safely be added to the returned subscription without exceeding the limit.</param>
        /// <returns>The subscription with the most free room, or null if none found.</returns>
        private OpcUaSubscription GetLargestExistingSubscription(double publishingInterval, out uint maxNbrOfItemsToAdd)
        {
            uint nbrOfItemsToAdd = 0;
            OpcUaSubscription candidateSubscription = null;
            uint maxFreeSubscriptionItems = 0;
            foreach (var kvp in m_SubscriptionIntervalDictionary)
            {
                if (publishingInterval != kvp.Value)
                {
                    continue;
                }
                // GetCount is assumed never to exceed m_MaxSubscriptionItems. If it did, the
                // unsigned subtraction would wrap to a very large value and this subscription
                // would be chosen as the one with the most room.
                nbrOfItemsToAdd = m_MaxSubscriptionItems - kvp.Key.GetCount();
                // Only a strictly larger free count replaces the candidate, so a full subscription
                // with 0 free items is never returned. Among subscriptions with equal room, the
                // first one found wins.
                if (nbrOfItemsToAdd <= maxFreeSubscriptionItems)
                {
                    continue;
                }
                candidateSubscription = kvp.Key;
                maxFreeSubscriptionItems = nbrOfItemsToAdd; // remember the best one so far
            }
            maxNbrOfItemsToAdd = maxFreeSubscriptionItems; // tell caller how many they can put in it safely
            return candidateSubscription;
        }

        /// <summary>
        /// Subscribes a range of the items in the given subscription and writes the results of the range back to subscribeResults.
        /// </summary>
        /// <param name="subscription">The subscription to add the items to.</param>
        /// <param name="items">All items.</param>
        /// <param name="offset">The index of the first item of the range.</param>
        /// <param name="count">The number of items in the range.</param>
        /// <param name="subscribeResults">Results, indexed like items.</param>
        /// <returns>0 on success.</returns>
        private static async Task<int> SubscribeBatchAsync(OpcUaSubscription subscription, SubscriptionItemData[] items, uint offset, uint count, int[] subscribeResults)
        {
            int[] cookies = new int[count];
            double[] samplingIntervals = new double[count];
            uint[] queueSizes = new uint[count];
            int[] batchResults = new int[count];
            for (uint i = 0; i < count; i++)
            {
                cookies[i] = items[offset + i].Cookie;
                samplingIntervals[i] = items[offset + i].SamplingInterval;
                queueSizes[i] = items[offset + i].QueueSize;
                // Copying the current results in passes the caller's prior values to the
                // subscription, which can then overwrite them per item.
                batchResults[i] = subscribeResults[offset + i];
            }

            // A non-zero result still copies the batch results back before it is returned.
            int res = await subscription.SubscribeAsync(cookies, samplingIntervals, queueSizes, count, batchResults);
            for (uint i = 0; i < count; i++)
            {
                subscribeResults[offset + i] = batchResults[i];
            }
            return res;
        }
        #region servercalls

        private OpcUaSubscription GetExistingSubscription(double publishingInterval, uint nbrOfItemsToAdd)
        {
            foreach (var kvp in m_SubscriptionIntervalDictionary)
            {
                if (publishingInterval != kvp.Value) continue;
                // The unsigned subtraction assumes a subscription never holds more than
                // m_MaxSubscriptionItems items. A subscription can take the whole group only when
                // all of it fits.
                if (nbrOfItemsToAdd > m_MaxSubscriptionItems - kvp.Key.GetCount()) continue;
                return kvp.Key;
            }
            return null;
        }
        /// <summary>
        /// Creates a new OPC UA subscription with the given publishing interval.
        /// Also registers it in our internal list so we can reuse it later and unsubscribe from it when done.
        /// When the maximum number of subscriptions is reached, an empty subscription is deleted to make room.
        /// </summary>
        /// <param name="publishingInterval">The publishing interval for this subscription.</param>
        /// <returns>The created subscription, or null if something went wrong.</returns>
        async Task<OpcUaSubscription> NewSubscriptionAsync(double publishingInterval)
        {
            // The unsigned difference is greater than zero only while Count is below the limit. If
            // Count ever exceeded the limit, the value would wrap and a subscription would still
            // be created.
            if ((m_MaxNumberOfSubscriptions - m_SubscriptionIntervalDictionary.Count) > 0)
            {
                var subscription = new OpcUaSubscription(
                   Session,
                   m_ClientConnectionId,
                   m_NodeIdCache,
                   publishingInterval,
                   m_DataChangeCallback);
                // The dictionary value records the publishing interval, and that value is what
                // GetExistingSubscription and GetLargestExistingSubscription match against.
                m_SubscriptionIntervalDictionary.TryAdd(subscription, publishingInterval);
                return subscription;
            }

            // At the limit, only an empty subscription is deleted to make room, so no subscribed
            // item is dropped. The recursive call then finds one free slot.
            var emptySubscription = GetExistingEmptySubscription();
            if (emptySubscription != null && await DeleteSubscriptionAsync(emptySubscription).ConfigureAwait(false) == 0)
            {
                // This recursion ends because every pass removes one subscription. If nothing is
                // empty or the delete fails, the method returns null.
                return await NewSubscriptionAsync(publishingInterval).ConfigureAwait(false);
            }
            return null;
        }
        /// <summary>
        /// Removes a subscription from the internal list and disposes it.
        /// </summary>
        /// <param name="subscriptionToDelete">The subscription to delete.</param>
        /// <returns>0 upon success</returns>
        private async Task<int> DeleteSubscriptionAsync(OpcUaSubscription subscriptionToDelete)
        {
            if (m_SubscriptionIntervalDictionary.TryRemove(subscriptionToDelete, out double _))
            {
                await subscriptionToDelete.DisposeAsync();
                return 0;
            }
            return -2147467259; // E_FAIL, the subscription is not known
        }

        /// <summary>
        /// Iterates over and removes all subscriptions, disposing each one. Errors while disposing are ignored.
        /// </summary>
        private async Task DisposeAllSubscriptionsAsync()
        {
            // The outer loop repeats until nothing is left, so subscriptions added during the
            // awaits are disposed too.
            while (!m_SubscriptionIntervalDictionary.IsEmpty)
            {
                var subscriptionDataClone = m_SubscriptionIntervalDictionary.ToArray();
                for (int i = 0; i < subscriptionDataClone.Length; i++)
                {
                    var subscription = subscriptionDataClone[i];
                    try
                    {
                        // A failure while disposing one subscription doesn't stop the others from
                        // being disposed. That subscription has already been removed from the
                        // dictionary.
                        if (m_SubscriptionIntervalDictionary.TryRemove(subscription.Key, out double _))
                        {
                            await subscription.Key.DisposeAsync();
                        }
                    }
                    catch (Exception)
                    {
                        // ignore, we want to keep going
                    }
                }
                subscriptionDataClone = null;
            }
        }

        /// <summary>
        /// Removes all subscriptions from the server and client.
        /// </summary>
        /// <returns>0 upon success</returns>
        private async Task<int> DeleteAllSubscriptionsAsync()
        {
            await DisposeAllSubscriptionsAsync().ConfigureAwait(false);
            return 0; // StatusCodes.Good
        }
        #endregion
        #endregion
        #endregion
        private static readonly ILog Log = LogManager.GetLogger(typeof(OpcUaSubscriptionManager));
        #endregion
    }
}
