/*
 * Dispose marks the service disposed and empties the subscription, active-item,
 * server-subscription and item collections, each under its own lock. Unlike StopAsync, it does not
 * disconnect any server connection.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Access Client Service.
    /// </summary>
    internal partial class OpcUaDaClientServiceCF : IDisposable
    {
        public void Dispose()
        {
            this.m_disposed = true;
            lock (this.m_subscriptions)
            {
                this.m_subscriptions.Clear();
            }

            lock (this.m_activeSubscriptions)
            {
                this.m_activeSubscriptions.Clear();
            }

            lock (this.m_serverSubscription)
            {
                this.m_serverSubscription.Clear();
            }

            lock (this.m_subscriptionItems)
            {
                this.m_subscriptionItems.Clear();
            }
        }
    }
}
