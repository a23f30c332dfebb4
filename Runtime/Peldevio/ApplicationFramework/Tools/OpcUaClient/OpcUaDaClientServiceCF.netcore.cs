/*
 * The parameterless IsServerConnected reports the stored connected state of connection id 0 as a
 * completed task. It returns false when id 0 has no entry.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Access Client Service.
    /// </summary>
    internal partial class OpcUaDaClientServiceCF
    {
        public Task<bool> IsServerConnected()
        {
            bool connected;
            lock (m_ServerConnectedLock)
            {
                m_ServerConnected.TryGetValue(0, out connected);
                return Task.FromResult(connected == true);
            }
        }
    }
}
