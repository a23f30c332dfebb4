/*
 * Connects, disconnects and reports connection state for each client connection id.
 * OpcConnectAsync looks the id up in m_ConnectionIdDictionary and passes the Second part of the
 * stored ItemKey to an overload, where a zero result means success. DisConnectAsync disconnects
 * one id with false as the second argument and then removes it from the callback and
 * connected-state maps. DisconnectAllAsync disconnects every registered id with true, one after
 * another. The connect and single-disconnect calls return false once IsShuttingDown is set, but
 * DisconnectAllAsync does not check it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(OpcUaDaClientServiceCF));

        #region Implemented Specific Receive Code
        public async Task<bool> OpcConnectAsync(uint clientConnectionId,
            NodeId[] nodeIdList,
            string userName,
            string password,
            uint maxNumberOfSubscriptions,
            uint maxSubscriptionItems,
            double commonPublishingInterval)
        {
            if (IsShuttingDown)
            {
                return false;
            }

            ItemKey identifier;
            lock (m_ConnectionIdDictionaryLock)
            {
                // An id that was never registered returns false without any connect attempt.
                if (!m_ConnectionIdDictionary.TryGetValue(clientConnectionId, out identifier))
                {
                    return false;
                }
            }

            return await OpcConnectAsync(
                    clientConnectionId,
                    identifier.Second,
                    userName,
                    password,
                    maxNumberOfSubscriptions,
                    maxSubscriptionItems,
                    commonPublishingInterval)
                == 0;
        }

        public async Task DisconnectAllAsync()
        {
            uint[] clientConnectionIds;
            lock (m_ConnectionIdDictionaryLock)
            {
                // The keys are copied while the lock is held, so the awaited disconnects run
                // without holding it, even if the dictionary changes meanwhile.
                clientConnectionIds = m_ConnectionIdDictionary.Keys.ToArray();
            }

            foreach (var clientConnectionId in clientConnectionIds)
            {
                await OpcDisconnectAsync(clientConnectionId, true).ConfigureAwait(false);
            }
        }

        public async Task<bool> DisConnectAsync(uint clientConnectionId)
        {
            if (IsShuttingDown)
            {
                return false;
            }

            var result = await OpcDisconnectAsync(clientConnectionId, false);
            // The callback and connected-state entries are removed whatever the disconnect result
            // was, and each removal takes its own lock.
            lock (m_CallBackSynchObject)
            {
                m_ClientIdCallbackLock.Remove(clientConnectionId);
            }

            lock (m_ServerConnectedLock)
            {
                m_ServerConnected.Remove(clientConnectionId);
            }

            return result == 0;
        }

        public bool IsServerConnected(uint clientConnectionId)
        {
            bool connected;
            lock (m_ServerConnectedLock)
            {
                // TryGetValue leaves connected false for an unknown id, so an unregistered id
                // reports not connected.
                m_ServerConnected.TryGetValue(clientConnectionId, out connected);
                return connected == true;
            }
        }
        #endregion
    }
}
