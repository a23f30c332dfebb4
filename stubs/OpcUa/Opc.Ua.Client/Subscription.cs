// Stand-in for the OPC UA stack (Opc.Ua.Client): subscriptions and monitored items, kept on the client side.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Opc.Ua.Client
{
    public delegate void MonitoredItemNotificationEventHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs e);

    public class MonitoredItemNotificationEventArgs : EventArgs
    {
    }

    public class MonitoredItem
    {
        private readonly Queue<DataValue> m_Values = new Queue<DataValue>();

        public MonitoredItem(uint clientHandle, ITelemetryContext telemetry, object options)
        {
            ClientHandle = clientHandle;
        }

        public MonitoredItem(MonitoredItem template, bool copyEventHandlers, bool copyClientHandle)
        {
            StartNodeId = template.StartNodeId;
            AttributeId = template.AttributeId;
            SamplingInterval = template.SamplingInterval;
            QueueSize = template.QueueSize;
            DiscardOldest = template.DiscardOldest;
            if (copyClientHandle)
            {
                ClientHandle = template.ClientHandle;
            }

            if (copyEventHandlers)
            {
                Notification = template.Notification;
            }
        }

        public uint ClientHandle { get; }

        public NodeId StartNodeId { get; set; }

        public uint AttributeId { get; set; }

        public int SamplingInterval { get; set; }

        public uint QueueSize { get; set; }

        public bool DiscardOldest { get; set; }

        /// <summary>Whether the server created the item on the last apply: with no transport, none is.</summary>
        public bool Created { get; }

        public event MonitoredItemNotificationEventHandler Notification;

        /// <summary>Takes the values received since the last call.</summary>
        public IList<DataValue> DequeueValues()
        {
            lock (m_Values)
            {
                var values = m_Values.ToList();
                m_Values.Clear();
                return values;
            }
        }
    }

    public class Subscription : IDisposable
    {
        private readonly List<MonitoredItem> m_Items = new List<MonitoredItem>();

        public Subscription(Subscription template, bool copyEventHandlers)
        {
            if (template != null)
            {
                PublishingEnabled = template.PublishingEnabled;
                PublishingInterval = template.PublishingInterval;
                LifetimeCount = template.LifetimeCount;
                MinLifetimeInterval = template.MinLifetimeInterval;
                KeepAliveCount = template.KeepAliveCount;
            }
        }

        public bool PublishingEnabled { get; set; }

        public int PublishingInterval { get; set; }

        public uint LifetimeCount { get; set; }

        public uint MinLifetimeInterval { get; set; }

        public uint KeepAliveCount { get; set; }

        public IEnumerable<MonitoredItem> MonitoredItems
        {
            get
            {
                lock (m_Items)
                {
                    return m_Items.ToList();
                }
            }
        }

        public void AddItems(IEnumerable<MonitoredItem> monitoredItems)
        {
            lock (m_Items)
            {
                m_Items.AddRange(monitoredItems);
            }
        }

        public void RemoveItems(IEnumerable<MonitoredItem> monitoredItems)
        {
            lock (m_Items)
            {
                foreach (var item in monitoredItems.ToList())
                {
                    m_Items.Remove(item);
                }
            }
        }

        public MonitoredItem FindItemByClientHandle(uint clientHandle)
        {
            lock (m_Items)
            {
                return m_Items.FirstOrDefault(item => item.ClientHandle == clientHandle);
            }
        }

        /// <summary>Creates the subscription on the server: with no transport there is none to create it on.</summary>
        public Task CreateAsync(CancellationToken ct = default)
        {
            throw new ServiceResultException(StatusCodes.BadNotConnected, "The OPC UA stack stand-in has no transport.");
        }

        /// <summary>Sends the added and removed items to the server: with no transport there is none.</summary>
        public Task ApplyChangesAsync(CancellationToken ct = default)
        {
            throw new ServiceResultException(StatusCodes.BadNotConnected, "The OPC UA stack stand-in has no transport.");
        }

        public void Dispose()
        {
            lock (m_Items)
            {
                m_Items.Clear();
            }
        }
    }
}
