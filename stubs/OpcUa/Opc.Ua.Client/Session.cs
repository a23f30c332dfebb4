// Stand-in for the OPC UA stack (Opc.Ua.Client): sessions and their factory. There is no transport: creating a session fails with BadNotConnected.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Opc.Ua.Client
{
    public interface INodeCache
    {
        ITypeTable TypeTree { get; }

        /// <summary>The node with the id, as the cache holds it; null when it holds none.</summary>
        Node Find(ExpandedNodeId nodeId);
    }

    public delegate void KeepAliveEventHandler(ISession session, KeepAliveEventArgs e);

    public class KeepAliveEventArgs : EventArgs
    {
        public KeepAliveEventArgs(ServiceResult status)
        {
            Status = status;
        }

        public ServiceResult Status { get; }

        public bool CancelKeepAlive { get; set; }
    }

    public interface ISession : IDisposable
    {
        bool Connected { get; }

        string SessionName { get; }

        NodeId SessionId { get; }

        IEnumerable<Subscription> Subscriptions { get; }

        Subscription DefaultSubscription { get; }

        INodeCache NodeCache { get; }

        /// <summary>The session's type hierarchy.</summary>
        ITypeTable TypeTree { get; }

        /// <summary>The session's reference type hierarchy.</summary>
        ITypeTable References { get; }

        int KeepAliveInterval { get; set; }

        bool DeleteSubscriptionsOnClose { get; set; }

        bool TransferSubscriptionsOnReconnect { get; set; }

        event KeepAliveEventHandler KeepAlive;

        bool AddSubscription(Subscription subscription);

        Task<bool> RemoveSubscriptionAsync(Subscription subscription, CancellationToken ct = default);

        Task<ReadResponse> ReadAsync(RequestHeader requestHeader, double maxAge, TimestampsToReturn timestampsToReturn, ReadValueIdCollection nodesToRead, CancellationToken ct);

        Task<WriteResponse> WriteAsync(RequestHeader requestHeader, WriteValueCollection nodesToWrite, CancellationToken ct);

        OperationLimits OperationLimits { get; }

        Task<BrowseResponse> BrowseAsync(RequestHeader requestHeader, ViewDescription view, uint requestedMaxReferencesPerNode, BrowseDescriptionCollection nodesToBrowse, CancellationToken ct);

        Task<BrowseNextResponse> BrowseNextAsync(RequestHeader requestHeader, bool releaseContinuationPoints, ByteStringCollection continuationPoints, CancellationToken ct);

        Task<DataValue> ReadValueAsync(NodeId nodeId, CancellationToken ct = default);

        Task<StatusCode> CloseAsync(bool closeChannel, CancellationToken ct = default);

        void DetachChannel();
    }

    public static class SessionExtensions
    {
        public static Task<StatusCode> CloseAsync(ISession session, bool closeChannel, CancellationToken ct = default)
        {
            return session.CloseAsync(closeChannel, ct);
        }

        /// <summary>Closes the session and its channel.</summary>
        public static Task<StatusCode> CloseAsync(this ISession session, CancellationToken ct = default)
        {
            return session.CloseAsync(true, ct);
        }
    }

    public interface ISessionFactory
    {
        Task<ISession> CreateAsync(ApplicationConfiguration configuration, ITransportWaitingConnection connection, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales, CancellationToken ct = default);
    }

    public class DefaultSessionFactory : ISessionFactory
    {
        public DefaultSessionFactory(ITelemetryContext telemetry)
        {
        }

        public Task<ISession> CreateAsync(ApplicationConfiguration configuration, ITransportWaitingConnection connection, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales, CancellationToken ct = default)
        {
            throw new ServiceResultException(StatusCodes.BadNotConnected, "The OPC UA stack stand-in has no transport: no session can be opened.");
        }

        public Task<ISession> CreateAsync(ApplicationConfiguration configuration, ConfiguredEndpoint endpoint, bool updateBeforeConnect, bool checkDomain, string sessionName, uint sessionTimeout, IUserIdentity identity, IList<string> preferredLocales, CancellationToken ct = default)
        {
            return CreateAsync(configuration, null, endpoint, updateBeforeConnect, checkDomain, sessionName, sessionTimeout, identity, preferredLocales, ct);
        }
    }

    public class ReverseConnectManager
    {
    }

    /// <summary>Reconnects a session whose keep-alive failed.</summary>
    public class SessionReconnectHandler : IDisposable
    {
        public enum ReconnectState
        {
            Ready = 0,
            Triggered = 1,
            Reconnecting = 2,
            Disposed = 4
        }

        private readonly object m_Lock = new object();
        private ReconnectState m_State = ReconnectState.Ready;

        public SessionReconnectHandler(ITelemetryContext telemetry, bool reconnectAbort, int maxReconnectPeriod)
        {
        }

        /// <summary>The session once reconnected; null when the reconnect failed.</summary>
        public ISession Session { get; private set; }

        /// <summary>
        /// Starts a reconnect of the session. With no transport a lost session can't come back: the
        /// callback is told after the reconnect period, with no session.
        /// </summary>
        public ReconnectState BeginReconnect(ISession session, ReverseConnectManager reverseConnectManager, int reconnectPeriod, EventHandler callback)
        {
            lock (m_Lock)
            {
                if (m_State != ReconnectState.Ready)
                {
                    return m_State;
                }

                m_State = ReconnectState.Triggered;
            }

            Task.Delay(Math.Max(0, reconnectPeriod)).ContinueWith(_ =>
            {
                lock (m_Lock)
                {
                    if (m_State == ReconnectState.Disposed)
                    {
                        return;
                    }

                    Session = null;
                    m_State = ReconnectState.Ready;
                }

                callback?.Invoke(this, EventArgs.Empty);
            });

            return ReconnectState.Triggered;
        }

        public void Dispose()
        {
            lock (m_Lock)
            {
                m_State = ReconnectState.Disposed;
            }
        }
    }
}
