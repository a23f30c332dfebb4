using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// Handler of a single subscription object
    /// </summary>
    internal class OpcUaSubscription : IAsyncDisposable
    {
        /// <summary>
        /// The Logger
        /// </summary>
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(OpcUaSubscription));

        /// <summary>
        /// Telemetry Context
        /// </summary>
        private static readonly ITelemetryContext TelemetryContext = new Peldevio.ApplicationFramework.Tools.OpcUa.FileLoggedTelemetry();
        /// <summary>
        /// The client connection wrapper's id (needed for callback)
        /// </summary>
        private uint m_ClientConnectionId;

        /// <summary>
        /// the node-ID cache
        /// </summary>
        private NodeInfoCache m_NodeIdCache;

        /// <summary>
        /// the Publishing interval in Millisec
        /// </summary>
        private double m_PublishingInterval;

        /// <summary>
        /// tracking of used ClientHandles
        /// </summary>
        private ConcurrentDictionary<int, uint> m_MonitoredItemIdDictionary;

        /// <summary>
        /// Lifetime of the subscription in millisec
        /// </summary>
        private uint m_SubscriptionLifeTime;

        /// <summary>
        /// Wrapping of subscription
        /// </summary>
        private Subscription m_Subscription;

        /// <summary>
        /// Callback delegate for a data change
        /// </summary>
        private OpcUaTypeHelper.DataChangeCallback m_DataChange;

        /// <summary>
        /// Is 0 as long as the object is not disposed
        /// </summary>
        private int m_Disposed;

        /// <summary>
        /// Session that the subscription is bound to
        /// </summary>
        private ISession Session { get; set; }

        /// <summary>
        /// Initialize new Instance of Object OpcUaSubscription
        /// </summary>
        /// <param name="session">Session that the subscription is bound to</param>
        /// <param name="clientConnectionId">The client connection wrapper's id (needed for callback)</param>
        /// <param name="nodeIdCache">Shared node-ID cache</param>
        /// <param name="publishingInterval">the Publishing interval</param>
        /// <param name="dataChangeCallback">Callback delegate for a data change</param>
        public OpcUaSubscription(ISession session, uint clientConnectionId, NodeInfoCache nodeIdCache, double publishingInterval, OpcUaTypeHelper.DataChangeCallback dataChangeCallback)
        {
            Session = session;
            m_Subscription = null;
            m_ClientConnectionId = clientConnectionId;
            m_SubscriptionLifeTime = 60000u;
            m_DataChange = dataChangeCallback;
            m_MonitoredItemIdDictionary = new ConcurrentDictionary<int, uint>();
            m_PublishingInterval = publishingInterval;
            m_NodeIdCache = nodeIdCache;
        }

        /// <summary>
        /// Disposes the subscription and items and frees memory
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (Interlocked.Exchange(ref m_Disposed, 1) != 0)
            {
                return;
            }
            if (m_Subscription is not null)
            {
                // unsubscribe all items
                try
                {
                    await UnSubscribeAllAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Log.Error("", ex);
                }

                try
                {
                    // Handle Subscription
                    if (Session is ISession session)
                    {
                        await session.RemoveSubscriptionAsync(m_Subscription).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("", ex);
                }
                m_Subscription = null;
                m_DataChange = null;
            }
            m_MonitoredItemIdDictionary.Clear();
        }
        /// <summary>
        /// internal cleanup for delayed UnadviseAsync 
        /// Unsubscribes all items and removes resources from the server, deletes all callbacks
        /// </summary>
        internal void CleanupLocal()
        {
            if (Interlocked.Exchange(ref m_Disposed, 1) != 0)
            {
                return;
            }
            if ((m_Subscription is not null))
            {
                foreach (MonitoredItem item in m_Subscription.MonitoredItems)
                {
                    item.Notification -= OnDataChange;
                }
                // Clear 
                m_Subscription = null;
                m_DataChange = null;
            }
            m_MonitoredItemIdDictionary.Clear();
        }
        /// <summary>
        /// Is the subscription responsible for this found variable
        /// </summary>
        /// <param name="cookie">the id of the searched variable</param>
        /// <returns>true if responsible for the variable</returns>
        internal bool IsResponsibleForCookie(int cookie)
        {
            return m_MonitoredItemIdDictionary.ContainsKey(cookie);
        }
        /// <summary>
        /// Get the number of registered items in this subscription
        /// </summary>
        /// <returns>number in subscription</returns>
        internal uint GetCount()
        {
            return (uint)m_MonitoredItemIdDictionary.Count;
        }

        /// <summary>
        /// Subscribe to an item or a list of items
        /// </summary>
        /// <param name="cookies">id of the variables</param>
        /// <param name="samplingIntervals">sampling interval of the variables</param>
        /// <param name="queueSizes">queueSize of the variables</param>
        /// <param name="count">number of elements</param>
        /// <param name="subscribeResults">returned result of the monitoring process</param>
        /// <returns>Result of the call</returns>
        internal async Task<int> SubscribeAsync(int[] cookies, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
        {
            if (Volatile.Read(ref m_Disposed) != 0)
            {
                // leave resources free when procedure is called after dispose
                return -2147467259;
            }
            for (uint i = 0; i < count; i++)
            {
                subscribeResults[i] = -2147467259;
            }
            int result = await EnsureSubscriptionCreatedAsync();
            if (result != 0)
            {
                return result;
            }
            uint[] clientHandles = new uint[count];
            IList<MonitoredItem> monitoredItems = CreateMonitoredItems(cookies, samplingIntervals, queueSizes, count, subscribeResults, clientHandles);
            if (monitoredItems.Count == 0)
            {
                RecordSubscribeResults(cookies, count, false, subscribeResults, clientHandles);
                return 0;
            }
            m_Subscription.AddItems(monitoredItems);
            try
            {
                await m_Subscription.ApplyChangesAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
                RevertAddedItems(monitoredItems);
                return -2147467259;
            }
            // the server may reject single items (e.g. an unknown node) while the apply call succeeds
            foreach (MonitoredItem monitoredItem in monitoredItems)
            {
                if (!monitoredItem.Created)
                {
                    subscribeResults[Array.IndexOf(clientHandles, monitoredItem.ClientHandle)] = -2147024809;
                    RevertAddedItems([monitoredItem]);
                }
            }
            RecordSubscribeResults(cookies, count, true, subscribeResults, clientHandles);
            return 0;
        }

        /// <summary>
        /// Reverts items that are already added
        /// </summary>
        /// <param name="monitoredItems">the list of items to remove</param>
        private void RevertAddedItems(IList<MonitoredItem> monitoredItems)
        {
            foreach (MonitoredItem monitoredItem in monitoredItems)
            {
                monitoredItem.Notification -= OnDataChange;
            }
            m_Subscription?.RemoveItems(monitoredItems);
        }

        /// <summary>
        /// Creates the subscription on first call
        /// </summary>
        /// <returns>Error code</returns>
        private async Task<int> EnsureSubscriptionCreatedAsync()
        {
            int result = 0;
            if (m_Subscription is null)
            {
                result = await CreateSubscriptionAsync();
                if (result != 0)
                {
                    return result;
                }
            }
            return m_Subscription is not null ? result : -2147467259;
        }
        /// <summary>
        /// Creates to a list of monitored Items to work on. Returns only items that are not already monitored
        /// </summary>
        /// <param name="cookies">the ids of the variables</param>
        /// <param name="samplingIntervals">the sampling intervals</param>
        /// <param name="queueSizes">the queue Sizes</param>
        /// <param name="count">count of variables</param>
        /// <param name="subscribeResults">the subscribeResult array to work on and save the status</param>
        /// <param name="clientHandles">the clientHandle array to work on</param>
        private IList<MonitoredItem> CreateMonitoredItems(int[] cookies, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults, uint[] clientHandles)
        {
            List<MonitoredItem> monitoredItems = [];

            for (uint j = 0; j < count; j++)
            {
                // item not yet monitored
                if (!m_MonitoredItemIdDictionary.ContainsKey(cookies[j]))
                {
                    NodeId nodeid = m_NodeIdCache.GetNodeId(cookies[j]);
                    // nodeId successfully translated
                    if (nodeid is not null)
                    {
                        // id not yet in dictionary
                        MonitoredItem monitoredItem = new MonitoredItem(new MonitoredItem((uint)cookies[j], TelemetryContext, null), false, true)
                        {
                            StartNodeId = nodeid,
                            AttributeId = Opc.Ua.Attributes.Value,
                            SamplingInterval = (int)samplingIntervals[j],
                            QueueSize = queueSizes[j],
                            DiscardOldest = true,
                        };
                        monitoredItem.Notification += OnDataChange;
                        clientHandles[j] = monitoredItem.ClientHandle;
                        monitoredItems.Add(monitoredItem);
                    }
                    else
                    {
                        subscribeResults[j] = -2147024809;
                    }
                }
            }
            return monitoredItems;
        }
        /// <summary>
        /// Write results into subscribeResults array and saves registration information in monitoring dictionary
        /// </summary>
        /// <param name="cookies">the ids of the variables</param>
        /// <param name="count">count of variables</param>
        /// <param name="itemsCreated">where the items created in this pass</param>
        /// <param name="subscribeResults">the subscribeResult array to work on and save the status</param>
        /// <param name="clientHandles">the clientHandle array to work on</param>
        private void RecordSubscribeResults(int[] cookies, uint count, bool itemsCreated, int[] subscribeResults, uint[] clientHandles)
        {
            // save DataState with creation of monitored items
            for (uint j = 0; j < count; j++)
            {
                // handle already monitored item
                if (m_MonitoredItemIdDictionary.ContainsKey(cookies[j]))
                {
                    subscribeResults[j] = 0;
                }
                else
                {
                    // this means that the item was only added in this call
                    if (itemsCreated && subscribeResults[j] != -2147024809)
                    {
                        // step into success values and save local
                        subscribeResults[j] = 0;
                        m_MonitoredItemIdDictionary.TryAdd(cookies[j], clientHandles[j]);
                    }
                    else
                    {
                        subscribeResults[j] = -2147024809;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribe the list of cookies
        /// </summary>
        /// <param name="cookieList">the list of ids to remove</param>
        /// <returns>Error status</returns>
        internal async Task<int> UnSubscribeAsync(List<int> cookieList)
        {
            IList<MonitoredItem> monitoredItems = [];
            int itemcount = 0;
            foreach (int cookie in cookieList)
            {
                if (m_MonitoredItemIdDictionary.TryGetValue(cookie, out uint clientHandle))
                {
                    MonitoredItem monitoredItem = m_Subscription.FindItemByClientHandle(clientHandle);
                    if (monitoredItem is not null)
                    {
                        monitoredItem.Notification -= OnDataChange;
                        monitoredItems.Insert(itemcount, monitoredItem);
                        itemcount++;
                    }
                }
            }
            if (itemcount == 0)
            {
                return 0;
            }
            m_Subscription.RemoveItems(monitoredItems);
            try
            {   // may fail if part of items got removed from server
                await m_Subscription.ApplyChangesAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }
            foreach (int cookie in cookieList)
            {
                if (m_MonitoredItemIdDictionary.TryGetValue(cookie, out uint clientHandle))
                {
                    _ = m_MonitoredItemIdDictionary.TryRemove(cookie, out _);
                }
            }
            return 0;
        }

        /// <summary>
        /// Refreshes the subscription with an updated session object
        /// </summary>
        /// <param name="session">the new session to work on</param>
        internal void UpdateSession(ISession session)
        {
            Session = session;
        }

        /// <summary>
        /// Keeps the callback method from beeing executed prior to disposal; necessary to break existing connection
        /// By doing this the delayed disposal thread does not try to work on deleted data after loosing the connection 
        /// </summary>
        internal void DisableCallbacks()
        {
            m_DataChange = null;
        }

        /// <summary>
        /// Creates a new OPC UA subscription
        /// </summary>
        private async Task<int> CreateSubscriptionAsync()
        {
            // create new Subscription settings
            m_Subscription = new Subscription(Session.DefaultSubscription, false)
            {
                PublishingEnabled = true,
                PublishingInterval = (int)m_PublishingInterval,
                LifetimeCount = Math.Max(
                    m_PublishingInterval < m_SubscriptionLifeTime
                        ? (uint)(m_SubscriptionLifeTime / m_PublishingInterval)
                        : 15u,
                    15u),
                MinLifetimeInterval = m_SubscriptionLifeTime,
                KeepAliveCount = 5
            };

            bool addSubscriptionRetVal = false;
            try
            {
                addSubscriptionRetVal = Session.AddSubscription(m_Subscription);
            }
            catch (ObjectDisposedException ex)
            {
                Log.Error("", ex);
                ClearSubscription();
                return -2147467259;
            }

            if (!addSubscriptionRetVal)
            {
                Log.Error("");
                ClearSubscription();
                return -2147467259;
            }

            try
            {
                await m_Subscription.CreateAsync(CancellationToken.None).ConfigureAwait(false);
                return 0;
            }
            catch (ServiceResultException ex)
            {
                Log.Error($"Result={ex.Result}; InnerResult={ex.InnerResult}", ex);
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }

            try
            {
                await Session.RemoveSubscriptionAsync(m_Subscription).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }

            ClearSubscription();
            return -2147467259;
        }
        /// <summary>
        /// Delete existing subscription
        /// </summary>
        private void ClearSubscription()
        {
            m_Subscription?.Dispose();
            m_Subscription = null;
        }
        /// <summary>
        /// Unsubscribe internal all items
        /// </summary>
        private async Task UnSubscribeAllAsync()
        {
            await UnSubscribeAsync(new List<int>(m_MonitoredItemIdDictionary.Keys)).ConfigureAwait(false);
        }
        /// <summary>
        /// Execution of the callback function indicating a data change
        /// </summary>
        /// <param name="item">The item witch changed</param>
        /// <param name="e">Event arguments</param>
        private void OnDataChange(MonitoredItem item, MonitoredItemNotificationEventArgs e)
        {
            try
            {
                int[] cookies = new int[1];
                object[] values = new object[1];
                short[] qualities = new short[1];
                cookies[0] = (int)item.ClientHandle;

                foreach (DataValue value in item.DequeueValues())
                {
                    // structured values are reported with bad quality
                    if (value is not null && value.WrappedValue.TypeInfo?.BuiltInType == BuiltInType.ExtensionObject)
                    {
                        qualities[0] = 0;
                        m_DataChange?.Invoke(m_ClientConnectionId, cookies, values, qualities, 1);
                        continue;
                    }
                    values[0] = value.Value;
                    if (value.StatusCode == StatusCodes.Good)
                    {
                        qualities[0] = 192;
                    }
                    else if (value.StatusCode.Overflow)
                    {
                        qualities[0] = 192;
                    }
                    else if (value.StatusCode == StatusCodes.Uncertain)
                    {
                        qualities[0] = 64;
                    }
                    else
                    {
                        qualities[0] = 0;
                    }
                    m_DataChange?.Invoke(m_ClientConnectionId, cookies, values, qualities, 1);
                }
            }
            catch (Exception ex)
            {
                Log.Error("", ex);
            }
        }
    }
}
