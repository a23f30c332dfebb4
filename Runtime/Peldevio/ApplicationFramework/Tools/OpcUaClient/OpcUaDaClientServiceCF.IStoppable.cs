/*
 * StopAsync marks the service disposed and clears the same four collections as Dispose, each under
 * its own lock. It then awaits DisconnectAllAsync, which disconnects every registered connection
 * id.
 */
using System.Linq;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Access Client Service.
    /// </summary>
    internal partial class OpcUaDaClientServiceCF : Core.Api.Lifecycle.IStoppable
    {
        public async Task StopAsync()
        {
            // The flag and the clearing come first, so no item data remains while connections are
            // being closed.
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

            // Disconnect from network.
            await DisconnectAllAsync();
        }
    }
}
