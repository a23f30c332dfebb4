/*
 * Forwards OPC UA connect, disconnect, read and subscribe requests for a client connection id to
 * the SDK wrapper and returns its integer status. ConnectAsync first runs one-time initialization
 * with the connection-status and data-change callbacks; the other calls expect that to have
 * succeeded already.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Core.Api.Lifecycle;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, IStoppable
    {

        public async Task<int> ConnectAsync(uint clientConnectionId, string url, string userName, string password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval)
        {
            // Unsynchronized fast path; the test is repeated under m_InitSemaphore so concurrent
            // first callers run OpcInit only once.
            if (m_UaClientSdkWrapper == null || !m_Initialized)
            {
                await m_InitSemaphore.WaitAsync().ConfigureAwait(false);
                try
                {
                    if (m_UaClientSdkWrapper == null || !m_Initialized)
                    {
                        int result = await OpcInit(m_ConnectionStatusChangedCallback, m_DataChangeCallback).ConfigureAwait(false);
                        // Only a zero result counts as success; any other value leaves the service
                        // uninitialized, so the next ConnectAsync tries again.
                        m_Initialized = result == 0;
                        if (!m_Initialized)
                        {
                            // Clearing the wrapper keeps the outer check failing, and the fixed
                            // error code is returned without contacting a server.
                            m_UaClientSdkWrapper = null;
                            return unchecked((int)0x80004005);
                        }
                    }
                }
                finally
                {
                    // Released in finally so a throwing OpcInit does not block later callers.
                    m_InitSemaphore.Release();
                }
            }

            // Connections with no registered options get the default struct value.
            var securityOptions = m_ConnectionSecurityOptions.TryGetValue(clientConnectionId, out var options)
                ? options
                : default(OpcUaConnectionSecurityOptions);

            return await m_UaClientSdkWrapper.ConnectAsync(clientConnectionId, url, userName, password, maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval, securityOptions);
        }

        public async Task<int> DisconnectAsync(uint clientConnectionId, bool disableCallback)
        {
            return await m_UaClientSdkWrapper.DisconnectAsync(clientConnectionId, disableCallback);
        }

        public async Task<int> ReadAsync(uint clientConnectionId, int[] cookies, uint count, Variant[] readVariants, int[] readResults)
        {
            return await m_UaClientSdkWrapper.ReadAsync(clientConnectionId, cookies, count, readVariants, readResults);
        }

        public async Task<int> SubscribeAsync(uint clientConnectionId, int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
        {
            return await m_UaClientSdkWrapper.SubscribeAsync(clientConnectionId, cookies, publishingIntervals, samplingIntervals, queueSizes, count, subscribeResults);
        }
    }
}
