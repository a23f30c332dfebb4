/*
 * Wraps one OPC UA client session to a single server and exposes connect, disconnect, read, write
 * and subscription calls that report int result codes. Public ConnectAsync goes through
 * ConnectToServerAsync and the private ConnectAsync, which selects an endpoint (cached after the
 * first discovery) and opens a session through the session factory; on success a NodeInfoCache and
 * an OpcUaSubscriptionManager are built on that session, and reads, writes and subscriptions
 * resolve caller cookies through them. Keep-alive failures either start a SessionReconnectHandler,
 * whose completion swaps a new session into the cache and manager, or, for closed-session
 * statuses, trigger a background disconnect. Session, m_IsConnected and the reconnect handler are
 * shared across these paths and guarded by m_ConnectSemaphore and m_LockObject. Status changes
 * reach the caller through the connection-status callback.
 */
using log4net;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient;

/// <summary>
/// Connect, disconnect, the reconnect session swap and the background disconnect take
/// m_ConnectSemaphore first and m_LockObject only inside it. SemaphoreSlim is not reentrant, so
/// code that already holds the semaphore calls DisconnectCoreAsync instead of the public
/// DisconnectAsync.
/// </summary>
internal class OpcUaConnection
{
    /// <summary>
    /// Used as the session keep-alive interval, so the server is polled every 5000 ms.
    /// </summary>
    const int DefaultCleanInterval = 5000;
    /// <summary>
    /// Initial reconnect delay in milliseconds passed to BeginReconnect; Session_KeepAlive uses the
    /// handler only while ReconnectPeriod is greater than zero.
    /// </summary>
    const int DefaultReconnectPeriod = 1000;
    /// <summary>
    /// Passed to the SessionReconnectHandler constructor together with true, as the upper bound in
    /// milliseconds of its growing retry delay.
    /// </summary>
    const int DefaultReconnectPeriodExponentialBackoff = 15000;
    /// <summary>
    /// Session timeout in milliseconds requested from the server through the session factory.
    /// </summary>
    const uint DefaultSessionLifetime = 60000;

    #region Private Fields

    private static readonly ILog Log = log4net.LogManager.GetLogger(typeof(OpcUaConnection));
    /// <summary>
    /// Shared by the default session factory and every SessionReconnectHandler this class creates.
    /// </summary>
    private static readonly ITelemetryContext TelemetryContext = new FileLoggedTelemetry();
    /// <summary>
    /// A bad keep-alive status in this set means the session itself is gone, so Session_KeepAlive
    /// tears it down and reports Disconnected instead of starting SessionReconnectHandler.
    /// </summary>
    private static readonly HashSet<Opc.Ua.StatusCode> DisconnectCodes = new HashSet<Opc.Ua.StatusCode>()
    {
        Opc.Ua.StatusCodes.BadSecureChannelClosed,
        Opc.Ua.StatusCodes.BadNotConnected,
        Opc.Ua.StatusCodes.BadSessionClosed,
        Opc.Ua.StatusCodes.BadSessionIdInvalid,
        Opc.Ua.StatusCodes.BadSessionNotActivated,
        Opc.Ua.StatusCodes.BadConnectionClosed
    };
    /// <summary>
    /// Single-slot gate that keeps public connect and disconnect, the session swap in
    /// Client_ReconnectComplete and the background disconnect from Session_KeepAlive from running
    /// against the session at the same time.
    /// </summary>
    private readonly SemaphoreSlim m_ConnectSemaphore = new(1, 1);
    /// <summary>
    /// Serializes ReplaceAllDataItemsAsync so one caller's clear-and-refill of the node cache is
    /// not interleaved with another's.
    /// </summary>
    private readonly SemaphoreSlim m_DataItemsSemaphore = new(1, 1);
    /// <summary>
    /// Guards short sections that read or swap Session, m_ReconnectHandler and
    /// m_CachedEndpointDescription; no await happens while it is held.
    /// </summary>
    private readonly object m_LockObject = new();
    /// <summary>
    /// Cancelled by Dispose; keep-alive and reconnect callbacks check it to stop work, and its
    /// token bounds the wait for a session close.
    /// </summary>
    private readonly CancellationTokenSource m_ShutdownCts = new();
    /// <summary>
    /// Set only after a complete successful connect and cleared at the start of
    /// DisconnectCoreAsync; public ConnectAsync returns early while it is true.
    /// </summary>
    private bool m_IsConnected;
    /// <summary>
    /// Rebuilt on each successful connect; maps caller cookies to node ids and data types, and is
    /// repointed when a reconnect installs a new session.
    /// </summary>
    private NodeInfoCache m_NodeIdCache;
    private OpcUaSubscriptionManager m_SubscriptionManager;
    private ApplicationConfiguration m_Configuration;
    private SessionReconnectHandler m_ReconnectHandler;
    /// <summary>
    /// Assigned null in the constructor and passed unchanged to BeginReconnect.
    /// </summary>
    private readonly ReverseConnectManager m_ReverseConnectManager;
    private bool m_Disposed;
    private uint m_ClientConnectionId;
    private OpcUaTypeHelper.ConnectionStatusChangedCallback m_ConnectionStatusChanged;
    private OpcUaTypeHelper.DataChangeCallback m_DataChangeCallback;
    /// <summary>
    /// Result of the last endpoint discovery; later connects reuse it until a failed connect clears
    /// it through InvalidateCachedEndpoint.
    /// </summary>
    private EndpointDescription m_CachedEndpointDescription;
    private readonly ICertificateStoreAccessor m_CertificateStoreAccessor;
    private readonly ISessionCertificateTrust m_SessionCertificateTrust;
    private readonly ISessionFactory m_SessionFactory;

    #endregion

    private int KeepAliveInterval { get; set; }
    private int ReconnectPeriod { get; set; }
    private int ReconnectPeriodExponentialBackoff { get; set; }
    private uint SessionLifeTime { get; set; }
    private IUserIdentity UserIdentity { get; set; }

    private ISession Session { get; set; }
    private bool AutoAccept { get; set; }
    internal OpcUaConnectionSecurityOptions SecurityOptions { get; set; }

    /// <summary>
    /// Applies the default timing values and an anonymous identity, falls back to
    /// DefaultSessionFactory when no factory is given, and hooks CertificateValidation into the
    /// configuration's validator. The configuration and its CertificateValidator must be non-null;
    /// because that validator outlives this object, Dispose removes the handler again.
    /// </summary>
    public OpcUaConnection(ApplicationConfiguration configuration, OpcUaTypeHelper.DataChangeCallback dataChangeCallback, OpcUaTypeHelper.ConnectionStatusChangedCallback connectionStatusChangedCallback, ICertificateStoreAccessor certificateStoreAccessor, ISessionCertificateTrust sessionCertificateTrust, OpcUaConnectionSecurityOptions securityOptions, ISessionFactory sessionFactory = null)
    {
        KeepAliveInterval = DefaultCleanInterval;
        ReconnectPeriod = DefaultReconnectPeriod;
        ReconnectPeriodExponentialBackoff = DefaultReconnectPeriodExponentialBackoff;
        SessionLifeTime = DefaultSessionLifetime;
        UserIdentity = new UserIdentity();

        m_ClientConnectionId = 0;
        m_DataChangeCallback = dataChangeCallback;
        m_Configuration = configuration;
        m_SessionCertificateTrust = sessionCertificateTrust;
        m_IsConnected = false;
        m_ConnectionStatusChanged = connectionStatusChangedCallback;
        m_CertificateStoreAccessor = certificateStoreAccessor;
        m_ReverseConnectManager = null;
        m_SessionFactory = sessionFactory ?? new DefaultSessionFactory(TelemetryContext);

        //Set validator callback
        m_Configuration.CertificateValidator.CertificateValidation += new CertificateValidationEventHandler(CertificateValidation);
        AutoAccept = false;
        SecurityOptions = securityOptions;
    }

    /// <summary>
    /// Creates a session with the server.
    /// </summary>
    internal async Task<int> ConnectAsync(uint clientConnectionId, string url, string userName, string password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval)
    {
        // Waits on the connect gate; the release in finally covers the early returns and any
        // exception.
        await m_ConnectSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            // A second call while connected returns 0 without doing anything, even if url or
            // credentials differ.
            if (m_IsConnected)
            {
                return 0;
            }

            m_ClientConnectionId = clientConnectionId;

            if (!string.IsNullOrEmpty(userName))
            {
                // A null or empty user name selects the anonymous identity; with a user name, a
                // null password makes GetBytes throw ArgumentNullException, which the catch below
                // turns into its HResult.
                UserIdentity = new UserIdentity(userName, Encoding.UTF8.GetBytes(password));
            }
            else
            {
                UserIdentity = new UserIdentity();
            }

            // A non-zero result is the failure code from ConnectToServerAsync, which has already
            // raised the matching status callback.
            int result = await ConnectToServerAsync(url, clientConnectionId, maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval);

            if (result != 0)
            {
                return result;
            }

            m_IsConnected = true;

            return 0;
        }
        catch (Exception ex)
        {
            // Exceptions are returned as their HResult rather than rethrown, so callers only ever
            // see an int.
            return ex.HResult;
        }
        finally
        {
            m_ConnectSemaphore.Release();
        }
    }

    /// <summary>
    /// Used to re-create a session with the server.
    /// </summary>
    private async void Client_ReconnectComplete(object sender, EventArgs e)
    {
        // ignore callbacks from discarded objects.
        if (!ReferenceEquals(sender, m_ReconnectHandler))
        {
            // A handler that was disposed and replaced can still complete; only the current
            // m_ReconnectHandler may change the session.
            return;
        }

        // After Dispose has cancelled shutdown, a late completion must not install a session.
        if (m_ShutdownCts.IsCancellationRequested)
        {
            return;
        }

        // Set only when a different session object is installed, so the subscription cleanup and
        // the Connected notification below run only in that case, outside the gate and the lock.
        Opc.Ua.Client.ISession session = null;

        try
        {
            // Awaited inside the outer try so any failure here is logged by the catch instead of
            // escaping this async void method.
            await m_ConnectSemaphore.WaitAsync().ConfigureAwait(false);

            try
            {
                lock (m_LockObject)
                {
                    // if session recovered, Session property is not null
                    if (m_ReconnectHandler.Session != null)
                    {
                        // The same object means the handler reactivated the existing session and
                        // nothing is swapped; a different object is a new session that replaces
                        // the old one.
                        if (!ReferenceEquals(Session, m_ReconnectHandler.Session))
                        {
                            Opc.Ua.Client.ISession oldSession = Session;

                            Session = m_ReconnectHandler.Session;

                            // The old session is disposed only after Session points at the new
                            // one, so Session_KeepAlive already ignores events from the old
                            // object.
                            Utils.SilentDispose(oldSession);

                            // The node cache and the subscription manager hold their own session
                            // reference, so both are repointed here; otherwise later reads, writes
                            // and subscriptions would use the disposed session.
                            m_NodeIdCache?.UpdateSession(Session);
                            m_SubscriptionManager.UpdateSession(Session);

                            session = Session;
                        }
                        else
                        {
                            Log.InfoFormat("--- RECONNECTED TO EXISTING SESSION (Id: {0})---", Session.SessionId);
                        }
                    }
                    else
                    {
                        // Session is left as it was and no status callback is raised.
                        Log.Info("--- RECONNECT FAILED ---");
                    }
                }
            }
            finally
            {
                m_ConnectSemaphore.Release();
            }

            if (session is not null)
            {
                // Runs after the gate is released because it awaits server calls: every
                // subscription the reconnected session holds is removed and disposed, and only
                // then is Connected reported.
                await RemoveTransferredSubscriptionsAsync(session).ConfigureAwait(false);

                m_ConnectionStatusChanged?.Invoke(m_ClientConnectionId, OpcUaTypeHelper.UAServerStatus.Connected);
            }
        }
        catch (Exception ex)
        {
            Log.ErrorFormat("OPC UA: Error in OnReconnectComplete: {0}", ex);
        }
    }

    /// <summary>
    /// Remove those elements of the subscriptions list that have been transferred to the new session.
    /// </summary>
    private async Task RemoveTransferredSubscriptionsAsync(Opc.Ua.Client.ISession reconnectedSession)
    {
        try
        {
            // A null session or a null Subscriptions collection ends the method without doing
            // anything.
            var subscriptions = reconnectedSession?.Subscriptions;

            if (subscriptions is null)
            {
                return;
            }

            // Remove those elements of the subscriptions list that have been transferred to the new session
            var subscriptionList = reconnectedSession.Subscriptions.ToList();

            // Iterate over the list of existing subscriptions
            foreach (Subscription subscription in subscriptionList)
            {
                // Each subscription gets its own try, so one failed removal is logged and the rest
                // are still attempted.
                try
                {
                    await reconnectedSession.RemoveSubscriptionAsync(subscription);

                    subscription.Dispose();
                }
                catch (Exception ex)
                {
                    Log.WarnFormat("Subscription removal failed: {0}.", ex.Message);
                }
            }
        }
        catch (Exception ex)
        {
            Log.WarnFormat("Subscription retrieval failed: {0}.", ex.Message);
        }
    }

    internal async Task<int> DisconnectAsync()
    {
        // Takes the same gate as ConnectAsync; the work itself is in DisconnectCoreAsync so that
        // callers already holding the gate can use it directly.
        await m_ConnectSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            return await DisconnectCoreAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Log.WarnFormat("Error in Disconnect: {0}", ex);
            return ex.HResult;
        }
        finally
        {
            m_ConnectSemaphore.Release();
        }
    }

    #region DisconnectCore

    /// <summary>
    /// Must run with m_ConnectSemaphore held. With no session it returns 0 and leaves m_IsConnected
    /// untouched; otherwise it marks the connection down, drops local subscription state, closes
    /// the session and then calls Cleanup.
    /// </summary>
    private async Task<int> DisconnectCoreAsync()
    {
        ISession session = Session;

        if (session is null)
        {
            return 0;
        }

        // Cleared before the close, so IsConnected already reports false while the close is still
        // awaited.
        m_IsConnected = false;
        m_SubscriptionManager?.CleanupLocal();

        try
        {
            // Connect sets this to false so subscriptions survive a reconnect; an explicit
            // disconnect sets it to true so the server deletes them when the session closes.
            session.DeleteSubscriptionsOnClose = true;
            // false closes the channel along with the session; the shutdown token ends the close
            // wait early once Dispose has cancelled it.
            await DisconnectAsync(false, m_ShutdownCts.Token).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Log.WarnFormat("Error in Disconnect: {0}", ex.Message);
        }
        finally
        {
            Cleanup();
        }

        // Session is null afterwards only if DisconnectAsync reached its final clear; if it
        // stopped before that, Session stays set and the generic failure code -2147467259 is
        // returned.
        return Session == null ? 0 : -2147467259; // Bad error code as default
    }

    #endregion DisconnectCore

    #region Disconnect

    /// <summary>
    /// Under the lock it unhooks the keep-alive handler and disposes the reconnect handler; the
    /// close that awaits the server runs outside the lock, then the session is disposed and Session
    /// is cleared under the lock.
    /// </summary>
    private async Task DisconnectAsync(bool leaveChannelOpen = false, CancellationToken ct = default)
    {
        try
        {
            ISession session;
            lock (m_LockObject)
            {
                session = Session;
                if (session is null)
                {
                    return;
                }

                // Unhooked first so keep-alive events raised while the session is closing no
                // longer reach Session_KeepAlive.
                session.KeepAlive -= new KeepAliveEventHandler(Session_KeepAlive);
                m_ReconnectHandler?.Dispose();
            }

            try
            {
                // Close the Session
                Task<Opc.Ua.StatusCode> closeChannelTask =
                    Opc.Ua.Client.SessionExtensions.CloseAsync(session, !leaveChannelOpen, ct);

                // Waits at most 5 seconds; on timeout or cancellation of ct the close task is no
                // longer awaited and disposal goes ahead.
                if (await WithTimeoutAsync(closeChannelTask, TimeSpan.FromSeconds(5), ct).ConfigureAwait(false))
                {
                    var status = await closeChannelTask.ConfigureAwait(false);

                    if (Opc.Ua.StatusCode.IsNotGood(status))
                    {
                        Log.Info("Unexpected status on closing session.");
                    }
                }
                else
                {
                    Log.Warn("CloseSession timeout -> Fast exit");
                }
                closeChannelTask = null;
            }
            catch (Exception x)
            {
                Log.WarnFormat("Error on session close: {0}", x.Message);
            }

            if (leaveChannelOpen)
            {
                // Detaching before Dispose keeps the channel from being closed together with the
                // session.
                session.DetachChannel();
            }

            session.Dispose();
            lock (m_LockObject)
            {
                // Clears Session only if it still holds the session closed here, so a session
                // installed in the meantime is kept.
                if (ReferenceEquals(Session, session))
                {
                    Session = null;
                }
            }

            Log.Info("Session Disconnected");
        }
        catch (Exception ex)
        {
            Log.ErrorFormat("Error on session disconnect: " + ex.Message);
        }
    }

    #endregion Disconnect

    #region Public Methods

    public void Dispose()
    {
        if (m_Disposed)
        {
            return;
        }
        // The flag makes repeated calls return at once.
        m_Disposed = true;

        // Always unregister the event handler to avoid potential memory leaks.
        // This can happen if the OpcUaConnection object is disposed without properly unsubscribing
        // from m_Configuration.CertificateValidator.CertificateValidation.
        m_Configuration.CertificateValidator.CertificateValidation -= new CertificateValidationEventHandler(CertificateValidation);

        // The subscription manager is disposed before cancellation and before the session it works
        // on.
        m_SubscriptionManager?.Dispose();

        try
        {
            // Cancelling early makes keep-alive and reconnect callbacks that run from now on stop,
            // and ends any close wait that uses the token.
            m_ShutdownCts.Cancel();
        }
        catch (AggregateException agg)
        {
            Log.WarnFormat("Dispose: Caught an AggregateException: {0}", agg.Message);
        }
        catch (Exception ex)
        {
            Log.WarnFormat("Dispose: Caught an unexpected Exception of type --> {0}; because: {1}", ex.GetType().Name, ex.Message);
        }

        // Disposed under the lock so it cannot race with the reads of m_ReconnectHandler
        // elsewhere; nulling it makes any later completion fail the sender check in
        // Client_ReconnectComplete.
        lock (m_LockObject)
        {
            // Clean up Reconnect Handler
            m_ReconnectHandler?.Dispose();
            m_ReconnectHandler = null;
        }

        // Clean up Session
        ISession session = Session;
        if (session is not null)
        {
            session.KeepAlive -= new KeepAliveEventHandler(Session_KeepAlive);
            // The session is disposed without the CloseAsync round trip that DisconnectAsync
            // makes, so Dispose does not wait on the server; SilentDispose keeps disposal errors
            // from escaping.
            Utils.SilentDispose(session);
            Session = null;
        }

        // Disposed last, after the last use of the source in this method.
        m_ShutdownCts.Dispose();

        GC.SuppressFinalize(this);
    }

    internal bool IsConnected()
    {
        // Reflects only the flag: a keep-alive failure that starts a reconnect does not clear it,
        // and only DisconnectCoreAsync resets it.
        return m_IsConnected;
    }

    /// <summary>
    /// OPC-UA certificate validation event handler.
    /// </summary>
    /// <param name="sender">Certificate validator.</param>
    /// <param name="e">Certificate validation event arguments.</param>
    protected virtual void CertificateValidation(CertificateValidator sender, CertificateValidationEventArgs e)
    {
        // A missing certificate is always rejected.
        if (e.Certificate == null)
        {
            e.Accept = false;
            return;
        }

        OpcUaConnectionSecurityOptions options = SecurityOptions;

        // With message security None, every presented certificate is accepted without consulting
        // the trust lists.
        if (options.OpcUaMessageSecurityMode == Peldevio.ApplicationFramework.Interfaces.OpcUaCommon.OpcUaMessageSecurityMode.None)
        {
            e.Accept = true;
            return;
        }

        // Always check the user trusted list for the certificate.
        if (m_SessionCertificateTrust.IsTrusted(e.Certificate.Thumbprint))
        {
            e.Accept = true;
            return;
        }

        // Checked after the trusted list, so a thumbprint on both lists is accepted.
        if (m_SessionCertificateTrust.IsRejected(e.Certificate.Thumbprint))
        {
            e.Accept = false;
            return;
        }

        // Store the certificate in the rejected store.
        m_CertificateStoreAccessor.SaveToRejectedAsync(e.Certificate);
        // A thumbprint on neither list leaves e.Accept as the validator supplied it; only the
        // subject and thumbprint are logged.
        Log.InfoFormat("Untrusted Certificate: {0},{1}", e.Certificate.Subject, e.Certificate.Thumbprint);
    }

    /// <summary>
    /// Used as an exception filter in the private ConnectAsync: any of these codes, including the
    /// raw value compared last, yields ClientRejectedServer, which ConnectToServerAsync reports as
    /// ServerCertificateUntrusted.
    /// </summary>
    private static bool IsClientSideCertificateError(Opc.Ua.StatusCode statusCode)
    {
        if (statusCode == Opc.Ua.StatusCodes.BadCertificateInvalid
            || statusCode == Opc.Ua.StatusCodes.BadCertificateTimeInvalid
            || statusCode == Opc.Ua.StatusCodes.BadCertificateIssuerTimeInvalid
            || statusCode == Opc.Ua.StatusCodes.BadCertificateHostNameInvalid
            || statusCode == Opc.Ua.StatusCodes.BadCertificateUriInvalid
            || statusCode == Opc.Ua.StatusCodes.BadCertificateUseNotAllowed
            || statusCode == Opc.Ua.StatusCodes.BadCertificateIssuerUseNotAllowed
            || statusCode == Opc.Ua.StatusCodes.BadCertificateUntrusted
            || statusCode == Opc.Ua.StatusCodes.BadCertificateRevocationUnknown
            || statusCode == Opc.Ua.StatusCodes.BadCertificateIssuerRevocationUnknown
            || statusCode == Opc.Ua.StatusCodes.BadCertificateRevoked
            || statusCode == Opc.Ua.StatusCodes.BadCertificateIssuerRevoked
            || statusCode == Opc.Ua.StatusCodes.BadCertificateChainIncomplete
            || statusCode == 0x81140000u)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Filter for ServerRejectedClient, which ConnectToServerAsync reports as
    /// ClientCertificateRejected.
    /// </summary>
    private static bool IsServerRejectedClientCertError(Opc.Ua.StatusCode statusCode)
    {
        return statusCode == Opc.Ua.StatusCodes.BadSecurityChecksFailed || statusCode == 0x80580000u;
    }

    private async Task<ConnectResult> ConnectAsync(string serverUrl, CancellationToken ct = default)
    {
        // Both argument checks throw before the try, so they reach public ConnectAsync, which
        // returns their HResult.
        if (m_Disposed)
        {
            throw new ObjectDisposedException(nameof(OpcUaConnection));
        }

        if (serverUrl == null) throw new ArgumentNullException(nameof(serverUrl));

        try
        {
            // check if session already exists
            if (Session != null && Session.Connected)
            {
                Log.Info(string.Format("Re-using Session {0}", Session.SessionName));
            }
            else
            {
                // Ensure it's null if things fail.
                ITransportWaitingConnection waitingConnection = null;

                // Create the default endpoint configuration.
                var endpointConfiguration = EndpointConfiguration.Create(m_Configuration);

                // May return the cached description without contacting the server; null means no
                // discovered endpoint matched the identity and security options.
                EndpointDescription endpointDescription = await SelectSecureEndpointAsync(m_Configuration, serverUrl, endpointConfiguration).ConfigureAwait(false);

                if (endpointDescription is null)
                {
                    Log.Error("OPC UA: Connect, selection of a secure endpoint failed.");
                    return ConnectResult.NoMatchingEndpoint;
                }

                ConfiguredEndpoint endpoint = new ConfiguredEndpoint(null, endpointDescription, endpointConfiguration);

                // The session is named after the application and created with SessionLifeTime as
                // its timeout and the current UserIdentity.
                Session = await m_SessionFactory.CreateAsync(m_Configuration, waitingConnection, endpoint, false, false, m_Configuration.ApplicationName, SessionLifeTime, UserIdentity, null, ct).ConfigureAwait(false);

                // register keep alive handler
                if (Session != null && Session.Connected)
                {
                    Session.KeepAliveInterval = KeepAliveInterval;

                    Session.DeleteSubscriptionsOnClose = false; //*
                    Session.TransferSubscriptionsOnReconnect = true; //*

                    Session.KeepAlive += new KeepAliveEventHandler(Session_KeepAlive);
                    // A fresh handler for each new session; completions from any other handler
                    // instance are ignored by Client_ReconnectComplete.
                    m_ReconnectHandler = new SessionReconnectHandler(TelemetryContext, true, ReconnectPeriodExponentialBackoff);
                }

                Log.Info(string.Format("New Session Created with Server successfully: {0}.", Session.SessionName));
                waitingConnection = null;

                // Cleanup negotiated endpoint.
                endpointConfiguration = null;
            }

            return ConnectResult.Success;
        }
        catch (ServiceResultException sre) when (IsClientSideCertificateError(sre.StatusCode))
        {
            Log.Error("Client certificate rejected by the server." + Environment.NewLine + "Status code: " + sre.StatusCode + Environment.NewLine + "Message: " + sre.Message, sre);
            // Every failure path clears the cached endpoint, so the next attempt discovers again,
            // for example after the server changed its security settings.
            InvalidateCachedEndpoint();
            return ConnectResult.ClientRejectedServer;
        }
        catch (ServiceResultException sre) when (IsServerRejectedClientCertError(sre.StatusCode))
        {
            Log.Error("Server rejected the client certificate - try to restart." + Environment.NewLine + "Status code: " + sre.StatusCode + Environment.NewLine + "Message: " + sre.Message, sre);
            InvalidateCachedEndpoint();
            return ConnectResult.ServerRejectedClient;
        }
        catch (Exception ex)
        {
            // Only this path raises Disconnected here; ConnectToServerAsync then maps OtherFailure
            // to ConnectionWarningWatchdogTimeout, so such a failure produces two status callbacks
            // in that order.
            m_ConnectionStatusChanged?.Invoke(m_ClientConnectionId, OpcUaTypeHelper.UAServerStatus.Disconnected);
            Log.ErrorFormat("OPC UA: Could not connect to server: {0}", ex.Message);
            InvalidateCachedEndpoint();
            return ConnectResult.OtherFailure;
        }
    }

    /// <summary>
    /// Discovers the endpoints of the specified server then selects an endpoint using the configuration specified.
    /// </summary>
    protected virtual async Task<EndpointDescription> SelectSecureEndpointAsync(ApplicationConfiguration config, string serverUrl, EndpointConfiguration endpointConfiguration)
    {
        lock (m_LockObject)
        {
            // A cached description is returned whatever serverUrl is passed now.
            if (m_CachedEndpointDescription != null)
            {
                Log.Debug("Using cached endpoint description.");
                return m_CachedEndpointDescription;
            }
        }

        // A new discovery client is created for each lookup that is not cached and disposed in
        // finally.
        DiscoveryClient client = await DiscoveryClient.CreateAsync(config, new Uri(serverUrl), endpointConfiguration).ConfigureAwait(false);

        try
        {
            EndpointDescriptionCollection endpoints = await client.GetEndpointsAsync(null).ConfigureAwait(false);

            EndpointDescription endpointDescription = OpcUaEndpointSelector.SelectEndpoint(endpoints, new Uri(serverUrl), UserIdentity, SecurityOptions);

            lock (m_LockObject)
            {
                // A null selection is stored as null, so the next connect discovers again.
                m_CachedEndpointDescription = endpointDescription;
            }

            return endpointDescription;
        }
        finally
        {
            client?.Dispose();
        }
    }

    private void InvalidateCachedEndpoint()
    {
        lock (m_LockObject)
        {
            m_CachedEndpointDescription = null;
        }
    }

    /// <summary>
    /// Runs with the connect gate held. Any current session is torn down first through
    /// DisconnectCoreAsync, because the public DisconnectAsync would wait on the gate this caller
    /// already holds.
    /// </summary>
    private async Task<int> ConnectToServerAsync(string url, uint clientConnectionId, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval)
    {
        // Disconnect also when connect is requested, in case of client server disconnect during browsing.
        if (Session != null)
        {
            await DisconnectCoreAsync();
        }

        ConnectResult cosResult = await ConnectAsync(url, CancellationToken.None);

        if (cosResult == ConnectResult.Success)
        {
            // On success a new node cache and subscription manager are built on the new Session,
            // replacing any previous instances.
            m_NodeIdCache = new NodeInfoCache(Session);
            m_SubscriptionManager = new OpcUaSubscriptionManager(Session, clientConnectionId, m_NodeIdCache, maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval, m_DataChangeCallback);
            return 0;
        }

        OpcUaTypeHelper.UAServerStatus serverStatus;
        // Example: a ServiceResultException filtered as ServerRejectedClient becomes
        // ClientCertificateRejected; any unlisted result becomes ConnectionWarningWatchdogTimeout.
        switch (cosResult)
        {
            case ConnectResult.ClientRejectedServer:
                serverStatus = OpcUaTypeHelper.UAServerStatus.ServerCertificateUntrusted;
                break;
            case ConnectResult.ServerRejectedClient:
                serverStatus = OpcUaTypeHelper.UAServerStatus.ClientCertificateRejected;
                break;
            case ConnectResult.NoMatchingEndpoint:
                serverStatus = OpcUaTypeHelper.UAServerStatus.NoMatchingEndpoint;
                break;
            default:
                serverStatus = OpcUaTypeHelper.UAServerStatus.ConnectionWarningWatchdogTimeout;
                break;
        }

        m_ConnectionStatusChanged?.Invoke(m_ClientConnectionId, serverStatus);
        // Every failure returns the same code; callers can tell the causes apart only through the
        // status callback raised just before.
        return -2147467259;
    }

    private static async Task<bool> WithTimeoutAsync(Task task, TimeSpan timeout, CancellationToken ct = default)
    {
        // Returns true only if task finishes first. If ct is cancelled, the delay ends early as
        // cancelled and wins, giving false; WhenAny does not throw for faulted or cancelled tasks,
        // and task itself keeps running.
        var winner = await Task.WhenAny(task, Task.Delay(timeout, ct)).ConfigureAwait(false);
        return winner == task;
    }

    internal int Cleanup()
    {
        // Called by DisconnectCoreAsync after each close; returns 0 and changes no state.
        return 0;
    }

    internal void DisableCallbacks()
    {
        // Later ?.Invoke calls do nothing once the callback is null.
        m_ConnectionStatusChanged = null;
        if (m_SubscriptionManager != null)
        {
            // The manager was given its own reference to the data-change delegate, so nulling the
            // field below does not reach it; it must be told separately.
            m_SubscriptionManager.DisableCallbacks();
        }

        m_DataChangeCallback = null;
    }

    internal async Task<int> WriteAsync(int[] cookies, uint count, Variant[] writeValues, int[] writeResults)
    {
        List<Opc.Ua.StatusCode> results;

        try
        {
            // Only resolvable cookies enter the request. indexList maps each request position back
            // to the caller's index: with count 3 and cookie 1 unknown, indexList starts [0, 2],
            // so results[0] goes to writeResults[0] and results[1] to writeResults[2].
            var writeValueCollection = new WriteValueCollection();

            uint goodWriteResults = 0;
            NodeId nodeId;
            uint[] indexList = new uint[count];

            for (uint i = 0; i < count; i++)
            {
                // Cookies, writeValues and writeResults must each hold at least count entries.
                nodeId = m_NodeIdCache.GetNodeId(cookies[i]);

                if (nodeId == null)
                {
                    // An unknown cookie is failed here and left out of the request.
                    writeResults[i] = -2147467259;
                    continue;
                }

                writeResults[i] = 0;
                indexList[goodWriteResults++] = i;
                var writeValue = new WriteValue()
                {
                    NodeId = nodeId,
                    AttributeId = Opc.Ua.Attributes.Value,
                    Value = new DataValue { Value = writeValues[i] }
                };
                writeValueCollection.Add(writeValue);
            }

            // If no cookie resolved, nothing is sent and the call itself fails.
            if (goodWriteResults == 0)
            {
                return -2147467259;
            }

            Action<IReadOnlyList<Opc.Ua.StatusCode>, IReadOnlyList<WriteValue>> validateResponse = Opc.Ua.ClientBase.ValidateResponse;
            WriteResponse response;
            try
            {
                // On a service failure the call returns the failure code, leaving writeResults at
                // 0 for the items that resolved.
                response = await Session.WriteAsync(null, writeValueCollection, CancellationToken.None);
            }
            catch (ServiceResultException)
            {
                return -2147467259;
            }

            results = response.Results;
            _ = response.DiagnosticInfos;
            // ValidateResponse throws when the result count differs from the request count; the
            // outer catch then returns that exception's HResult.
            validateResponse(results, writeValueCollection);
            // The counter is reset and reused as the position in results, which follows the order
            // of writeValueCollection.
            goodWriteResults = 0u;
            foreach (Opc.Ua.StatusCode item in results)
            {
                if (Opc.Ua.StatusCode.IsNotGood(item))
                {
                    writeResults[indexList[goodWriteResults]] = -2147467259;
                }
                else
                {
                    writeResults[indexList[goodWriteResults]] = 0;
                }

                goodWriteResults++;
            }

            return 0;
        }
        catch (Exception ex)
        {
            return ex.HResult;
        }
    }

    internal async Task<int> SubscribeAsync(int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
    {
        // This method and the two below need a prior successful connect, which creates
        // m_SubscriptionManager; their result codes come from the manager.
        int cOSResult = await m_SubscriptionManager.SubscribeAsync(cookies, publishingIntervals, samplingIntervals, queueSizes, count, subscribeResults);
        return cOSResult;
    }

    internal async Task<int> UnSubscribeAsync(int[] cookies, uint count)
    {
        int cOSResult = await m_SubscriptionManager.UnSubscribeAsync(cookies, count);
        return cOSResult;
    }

    internal async Task<int> UnSubscribeAllAsync()
    {
        int cOSResult = await m_SubscriptionManager.UnSubscribeAllAsync();
        return cOSResult;
    }

    internal int GetBeDataTypes(int[] cookies, uint count, int[] dataTypes)
    {
        // Before the first successful connect there is no cache and the call fails.
        if (m_NodeIdCache == null)
        {
            return -2147467259;
        }
        uint num = 0u;
        while (num < count)
        {
            // Each cookie's data type is stored as its int value; dataTypes and cookies must hold
            // at least count entries.
            dataTypes[num] = (int)m_NodeIdCache.GetBeDataType(cookies[num]);
            num++;
        }
        return 0;
    }

    internal async Task<(int Result, int[] Cookies)> ReplaceAllDataItemsAsync(OpcUaAddressDescriptor[] addresses, uint count)
    {
        // Fails with null cookies before taking the semaphore when no connect has built a cache.
        if (m_NodeIdCache == null)
        {
            return (-2147467259, null);
        }

        await m_DataItemsSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            // Existing entries are dropped before the new addresses are added, and the cookies
            // returned come only from this batch.
            m_NodeIdCache.Clear();

            (int[] cookies, int result) = await m_NodeIdCache.AddDataItemsAsync(addresses, count).ConfigureAwait(false);

            return (result, cookies);
        }
        finally
        {
            m_DataItemsSemaphore.Release();
        }
    }

    //--------------------------------------------------------------------------------
    // READ VALUE
    //--------------------------------------------------------------------------------

    internal async Task<int> ReadAsync(int[] cookies, uint count, Variant[] readValues, int[] readResults)
    {
        try
        {
            var nodeIDRead = new ReadValueIdCollection();

            // Every cookie is requested in order, so results[n] belongs to cookies[n]; if the
            // cache returns null for a cookie, Clone throws and the outer catch returns that
            // exception's HResult.
            for (int n = 0; n < count; n++)
            {
                var tagName = m_NodeIdCache.GetNodeId(cookies[n]);

                // Advise server of nodeID to read
                nodeIDRead.Add(new ReadValueId()
                {
                    NodeId = (NodeId)tagName.Clone(),
                    AttributeId = Opc.Ua.Attributes.Value
                });
            }

            ReadResponse response;
            try
            {
                // A max age of 0 asks the server for current values, with both server and source
                // timestamps returned.
                response = await Session.ReadAsync(null,
                                                    0.0,
                                                    TimestampsToReturn.Both,
                                                    nodeIDRead,
                                                    CancellationToken.None).ConfigureAwait(false);
            }
            catch (ServiceResultException)
            {
                return -2147467259;
            }

            DataValueCollection results = response.Results;
            _ = response.DiagnosticInfos;
            // Throws on a result count mismatch, which the outer catch turns into its HResult.
            ClientBase.ValidateResponse(results, nodeIDRead);

            int indx = 0;
            foreach (DataValue data in results)
            {
                // An item counts as good only if its status is good, the DataValue is non-null and
                // its value's type is not Null; failed items leave readValues untouched.
                if (Opc.Ua.StatusCode.IsNotGood(data.StatusCode) || data is not { } tempDataValue
                                                                    || tempDataValue.WrappedValue.TypeInfo?.BuiltInType is Opc.Ua.BuiltInType.Null)
                {
                    readResults[indx] = -2147467259;
                }
                else
                {
                    readResults[indx] = 0;
                    readValues[indx] = tempDataValue.WrappedValue;
                }

                indx++;
            }

            // Returns 0 once the request succeeded, even if every item failed; per-item outcomes
            // are in readResults.
            return 0;
        }
        catch (Exception ex)
        {
            return ex.HResult;
        }
    }

    #endregion Public Methods

    #region Private Methods

    #region KeepAliveNotification

    private void Session_KeepAlive(ISession session, KeepAliveEventArgs e)
    {
        try
        {
            // check if keep alive was for current session.
            if (Session is null || !Session.Equals(session)) { return; }

            // check for cancellation request before queuing work.
            if (m_ShutdownCts.IsCancellationRequested)
            {
                // After Dispose has cancelled, keep-alives for this session are stopped and
                // nothing is queued.
                e.CancelKeepAlive = true;
                return;
            }

            // start reconnect sequence on communication error.
            if (ServiceResult.IsBad(e.Status))
            {
                // The session itself is gone: its keep-alives are stopped, the handler is unhooked
                // and Disconnected is reported at once, while the teardown runs later.
                if (DisconnectCodes.Contains(e.Status.StatusCode))
                {
                    e.CancelKeepAlive = true;
                    session.KeepAlive -= new KeepAliveEventHandler(Session_KeepAlive);
                    m_ConnectionStatusChanged?.Invoke(m_ClientConnectionId, OpcUaTypeHelper.UAServerStatus.Disconnected);
                    var deadSession = session;

                    // The teardown needs the connect gate and this event handler cannot await it,
                    // so it is queued to the thread pool and not awaited.
                    _ = Task.Run(async delegate
                    {
                        await m_ConnectSemaphore.WaitAsync().ConfigureAwait(false);
                        try
                        {
                            // Re-check triggering condition before starting Disconnect attempt
                            if (ReferenceEquals(Session, deadSession))
                            {
                                // Do not Disconnect the channel, cert.validator and other Session properties should remains the same.
                                // Clear Session properties, Disconnect() calls Session Close() - deadSessions may cause an exception.
                                await DisconnectCoreAsync().ConfigureAwait(false);
                            }
                        }
                        catch (Exception x)
                        {
                            Log.WarnFormat("Error in Disconnect: {0}", x.Message);
                        }
                        finally
                        {
                            m_ConnectSemaphore.Release();
                        }
                    });

                    // The reconnect path below is skipped for these codes.
                    return;
                }

                // using the ReconnectHandler to reconnect if it was created.
                // otherwise it is assumed the reconnect will be managed externally.
                if (ReconnectPeriod > 0)
                {
                    // m_ReconnectHandler exists here because ConnectAsync creates it together with
                    // this keep-alive hook; Client_ReconnectComplete runs when the attempt ends.
                    SessionReconnectHandler.ReconnectState state = m_ReconnectHandler.BeginReconnect(Session, m_ReverseConnectManager, ReconnectPeriod, Client_ReconnectComplete);
                    if (state == SessionReconnectHandler.ReconnectState.Triggered)
                    {
                        Log.WarnFormat("KEEP-ALIVE STATUS: {0}, reconnect status: {1}, reconnect period: {2}ms.",
                            e.Status, state, ReconnectPeriod);
                    }
                    else
                    {
                        Log.InfoFormat("KEEP-ALIVE STATUS: {0}, reconnect status: {1}.", e.Status, state);
                    }

                    // Stops this session's keep-alives while the reconnect handler takes over.
                    e.CancelKeepAlive = true;
                }
                else
                {
                    // With ReconnectPeriod at zero or below, the bad status is only logged and the
                    // session is left as it is.
                    Log.WarnFormat("KEEP-ALIVE STATUS: {0}.", e.Status);
                }
            }
        }
        catch (Exception ex)
        {
            Log.ErrorFormat("Error in OnKeepAlive: '{0}'.", ex);
        }
    }

    #endregion KeepAliveNotification

    #region ConnectionStatus

    /// <summary>
    /// Outcome of the private ConnectAsync, translated by ConnectToServerAsync into a status
    /// callback and the int result.
    /// </summary>
    private enum ConnectResult
    {
        Success = 0,
        ClientRejectedServer = 1,
        ServerRejectedClient = 2,
        NoMatchingEndpoint = 3,
        OtherFailure = 4
    }

    #endregion ConnectionStatus

    #endregion Private Methods
}
