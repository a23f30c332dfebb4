/*
 * Connects a data source to an OPC UA server through an IOpcUaDaClientService and tracks per-item
 * state in dictionaries keyed by integer cookies. Construction builds every collection and lock
 * and then applies the stored configuration, while Init, outside design and simulation mode,
 * registers the server URL and security options with the client service and keeps the connection
 * id it returns. Run then starts connecting and the item-check, reconnect and write timers, so
 * Init must have run before any client call uses that id. Reads go through
 * ReadValueFromController, which skips the server when the item is active, of good quality and not
 * matched by ContainsCookie.
 */
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Peldevio.ApplicationFramework.Resources;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ThreadingTimer = System.Threading.Timer;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa
    {
        #region Fields & Constructor
        private const int DefaultTimeoutMs = 10000;
        private const int StatusCodeNotConnected = unchecked((int)0x80AD0000);  //-2136145920
        private const int StatusCodeTimeout = unchecked((int)0x80AE0000); //-2136080384
        private const int ConnectTimeoutMs = 10000;
        private const int MaxReadBatchSize = 1000;
        private const int MaxWriteBatchSize = 1000;

        /// <summary>
        /// Maps cookies to their data items; IsValidDevice looks cookies up here, so an item only
        /// counts as a device once it is added.
        /// </summary>
        private readonly Dictionary<int, OpcUaDataItem> dataItems;
        /// <summary>
        /// Readonly and set false in the constructor, so IsInternalOPCServer reports false unless a
        /// constructor assigns it.
        /// </summary>
        private readonly bool isInternalServer;
        /// <summary>
        /// Guards the cached unconnected-items list so concurrent getters and setters see one
        /// consistent reference.
        /// </summary>
        private readonly object syncRoot;
        private readonly OpcUaNodeNameResolver nodeNameResolver;
        private readonly Dictionary<int, object> pendingValues;
        private readonly bool controllerAccessible;
        /// <summary>
        /// Initial and maximum count of one, so at most one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim batchLock;
        /// <summary>
        /// Created inline with a count of one, so only one caller can hold it at once.
        /// </summary>
        private readonly SemaphoreSlim connectionLock = new SemaphoreSlim(1, 1);
        private readonly Dictionary<int, OpcUaDataItem> activeItems;
        private readonly Dictionary<int, OpcUaDataItem> pendingItems;
        private readonly Dictionary<int, OpcUaSubscriptionSettings> subscriptionSettings;
        private readonly Dictionary<int, object> latestValues;
        private readonly Dictionary<int, ThreadingTimer> reconnectTimers;
        private readonly object registryLock;
        private readonly NotificationLogic notificationLogic;
        private readonly IEncryptionService encryptionService;
        private IOpcUaDaClientService daClientService;
        /// <summary>
        /// Volatile because IsControllerConnected reads it without taking a lock.
        /// </summary>
        private volatile bool isClientActive;
        private volatile bool isClientConnected;
        internal int m_IsConnectAttemptInProgress;
        private int connectAttempts;
        private uint clientConnectionId;
        private uint subscriptionId;
        private ThreadingTimer keepAliveTimer;
        private List<IDataItem> unconnectedItems;
        private ConnectionState connectionState;
        private double effectiveUpdateRate;
        private int updateRate;
        private bool hasOfflineItems;
        private bool isConfigurationLoaded;
        private bool isReadPending;
        private ThreadingTimer reconnectTimer;
        private ThreadingTimer statusTimer;
        private IDataSourceWriteQueue writeQueue;
        private ThreadingTimer connectWaitTimer;
        internal bool m_ConnectDelayElapsed;
        private bool isEncrypted;
        /// <summary>
        /// Starts at NotStarted before any connect attempt has run.
        /// </summary>
        private ConnectResult2 startupPhase = ConnectResult2.NotStarted;
        private string url;
        private string userName;
        private string password;
        private int maxSubscriptions;
        private int maxSubscriptionItems;
        private int connectionDelay;
        private double samplingInterval;
        private uint queueSize;
        private OpcUaMessageSecurityMode messageSecurityMode;
        private OpcUaSecurityPolicy? securityPolicy;

        /// <summary>
        /// Passes connection id 0 and a null client service, so HasClientConnection is false until
        /// Init assigns an id and DaClient resolves the service on first use.
        /// </summary>
        public DataSourceOpcUa(IDataSourceContainer dataSourceContainer, IDataSourceOpcUa currentDataSource) : this(dataSourceContainer, currentDataSource, 0, null)
        {
            encryptionService = ServiceContainerCF.GetService<IEncryptionService>();
        }

        internal DataSourceOpcUa(IDataSourceContainer dataSourceContainer, IDataSourceOpcUa currentDataSource, uint clientConnectionId, IOpcUaDaClientService opcUaDaClientService)
        {
            // Set first because the node-name resolver built below takes the container.
            DataSourceContainer = dataSourceContainer;

            dataItems = new Dictionary<int, OpcUaDataItem>();
            nodeNameResolver = new OpcUaNodeNameResolver(dataSourceContainer);
            activeItems = new Dictionary<int, OpcUaDataItem>();
            pendingItems = new Dictionary<int, OpcUaDataItem>();
            subscriptionSettings = new Dictionary<int, OpcUaSubscriptionSettings>();

            isClientActive = false;
            isClientConnected = false;
            isInternalServer = false;
            controllerAccessible = false;

            // Zero means no client connection, which is what HasClientConnection tests.
            this.clientConnectionId = clientConnectionId;
            subscriptionId = 0;

            syncRoot = new object();
            batchLock = new SemaphoreSlim(1, 1);
            pendingValues = new Dictionary<int, object>();
            latestValues = new Dictionary<int, object>();
            reconnectTimers = new Dictionary<int, ThreadingTimer>();
            registryLock = new object();
            notificationLogic = new NotificationLogic((System.Drawing.Bitmap)null);

            daClientService = opcUaDaClientService;
            encryptionService = ServiceContainerCF.GetService<IEncryptionService>();

            // Runs last, once every collection and the encryption service already exist.
            ApplyConfiguration(currentDataSource);
        }
        #endregion

        #region Data Source Level Configuration
        /// <summary>
        /// Return the OPC UA server connection URL.
        /// </summary>
        protected virtual string Url
        {
            get => url;
            set => url = value;
        }

        /// <summary>
        /// Return the OPC UA client login name.
        /// </summary>
        public virtual string UserName
        {
            get => userName;
            set => userName = value;
        }

        /// <summary>
        /// Return the encrypted OPC UA client login name.
        /// </summary>
        protected virtual string EncryptedUserName
        {
            // Decodes the stored UserName with the user-name IV, so UserName itself holds the
            // encoded form whenever it was set through this property.
            get => encryptionService.Deobfuscate(UserName, EncryptionIvConstants.UserName);
            set
            {
                string encrypted = encryptionService.Obfuscate(value, EncryptionIvConstants.UserName);
                // When the encoded value equals what is stored, UserName is left unassigned.
                if (encrypted == UserName)
                {
                    return;
                }

                UserName = encrypted;
            }
        }

        /// <summary>
        /// Return the OPC UA client login password.
        /// </summary>
        public virtual string Password
        {
            get => password;
            set => password = value;
        }

        /// <summary>
        /// Return the encrypted OPC UA client login password.
        /// </summary>
        protected virtual string EncryptedPassword
        {
            // Decodes the stored Password with the password IV; Password holds the encoded text
            // after a set through this property.
            get => encryptionService.Deobfuscate(Password, EncryptionIvConstants.Password);
            set
            {
                // Encodes the plain value and, as with the user name, only assigns when the result
                // differs from what is stored.
                string encrypted = encryptionService.Obfuscate(value, EncryptionIvConstants.Password);
                if (encrypted == Password)
                {
                    return;
                }

                Password = encrypted;
            }
        }

        /// <summary>
        /// Return the maximum number of OPC UA subscription workers.
        /// </summary>
        protected virtual int MaxSubscriptions
        {
            get => maxSubscriptions;
            set => maxSubscriptions = value;
        }

        /// <summary>
        /// Return the maximum number of OPC UA subscription items per worker.
        /// </summary>
        protected virtual int MaxSubscriptionItems
        {
            get => maxSubscriptionItems;
            set => maxSubscriptionItems = value;
        }

        /// <summary>
        /// Return the delay value, in milliseconds, for the first connect attempt.
        /// </summary>
        protected virtual int ConnectionDelay
        {
            get => connectionDelay;
            set => connectionDelay = value;
        }

        /// <summary>
        /// Return the monitored item sampling interval in milliseconds.
        /// </summary>
        protected virtual double SamplingInterval
        {
            get => samplingInterval;
            set => samplingInterval = value;
        }

        /// <summary>
        /// Return the subscription queue size.
        /// </summary>
        protected virtual uint QueueSize
        {
            get => queueSize;
            set => queueSize = value;
        }

        /// <summary>
        /// Return the message security mode used when creating the OPC UA session.
        /// </summary>
        protected virtual OpcUaMessageSecurityMode MessageSecurityMode
        {
            get => messageSecurityMode;
            set => messageSecurityMode = value;
        }

        /// <summary>
        /// Return the specific certificate-based policy used when creating the OPC UA session.
        /// </summary>
        protected virtual OpcUaSecurityPolicy? SecurityPolicy
        {
            get => securityPolicy;
            set => securityPolicy = value;
        }
        #endregion

        #region Data Source Configuration and Validation
        /// <summary>
        /// Gets a value indicating whether this OPC component is using the internal OPC server.
        /// </summary>
        protected override bool IsInternalOPCServer => isInternalServer;

        /// <summary>
        /// Connected according to the underlying OPC UA client state. Returns true
        /// in simulation mode.
        /// </summary>
        protected override bool IsControllerConnected => PeldevioApplication.IsInDataSourceSimulationMode
            ? true
            : isClientActive && isClientConnected && DaClient.IsServerConnected(clientConnectionId);

        /// <summary>
        /// Readonly and set false in the constructor, so this stays false unless a constructor
        /// assigns otherwise.
        /// </summary>
        protected override bool IsControllerAccessible => controllerAccessible;

        /// <summary>
        /// Returns false.
        /// </summary>
        protected override bool IsArrayTagSupported => false;
        #endregion

        #region Methods
        /// <summary>
        /// Resolves the client service lazily: the injected instance first, then the service
        /// container, then a NullOpcUaDaClientService, so callers always get a non-null object.
        /// </summary>
        private IOpcUaDaClientService DaClient
        {
            get
            {
                if (daClientService == null)
                {
                    daClientService = ServiceContainerCF.GetService<IOpcUaDaClientService>();
                }

                if (daClientService == null)
                {
                    daClientService = new NullOpcUaDaClientService();
                }

                return daClientService;
            }
        }

        private bool HasClientConnection => clientConnectionId != 0;

        /// <summary>
        /// Created by the factory on first access and reused afterwards.
        /// </summary>
        private IDataSourceWriteQueue WriteQueue => writeQueue ??= DataSourceWriteQueueFactory.CreateDataSourceWriteQueue(this);

        /// <summary>
        /// Returns the cached list of data items which aren't connected yet. Empty in design mode.
        /// </summary>
        private List<IDataItem> UnconnectedDataItems
        {
            get
            {
                lock (syncRoot)
                {
                    // Design mode returns a new empty list on every call and leaves the cache
                    // untouched.
                    if (PeldevioDesignerProperties.IsInDesignMode)
                    {
                        return new List<IDataItem>();
                    }

                    // The base search runs once; after that the cached list is returned until the
                    // setter replaces it, and assigning null makes the next get search again.
                    if (unconnectedItems == null)
                    {
                        unconnectedItems = base.FindUnconnectedDataItems();
                    }

                    return unconnectedItems;
                }
            }
            set
            {
                lock (syncRoot)
                {
                    unconnectedItems = value;
                }
            }
        }

        /// <summary>
        /// Update rate computed once from the distinct update rates of the data items,
        /// or 500 ms when there are no data items.
        /// </summary>
        private int MinimumUpdateRate
        {
            get
            {
                // Zero marks the value as not yet computed, so the distinct rates are aggregated
                // only once; if AggregateCookies itself returns 0, the computation repeats on
                // every access.
                if (updateRate == 0)
                {
                    // Duplicate rates are removed first, so items with 100, 100 and 250 ms pass
                    // just {100, 250} to AggregateCookies.
                    int[] updateRates = DataItems.Select(dataItem => dataItem.UpdateRate).Distinct().ToArray();
                    if (updateRates.Length == 0)
                    {
                        updateRate = 500;
                    }
                    else
                    {
                        updateRate = AggregateCookies(updateRates);
                    }
                }

                return updateRate;
            }
        }

        /// <summary>
        /// Returns true with the normalized URL when the text is an absolute URI with the expected
        /// scheme, a non-empty host and a well-formed original string; on failure correctedUrl
        /// stays empty and validationError holds the reason.
        /// </summary>
        public static bool ValidateAndCorrectUrl(string url, out string correctedUrl, out string validationError)
        {
            validationError = string.Empty;
            correctedUrl = string.Empty;
            Uri uri;
            try
            {
                // A relative or unparsable string, or null, throws here and is reported through
                // the catch block with the exception message.
                uri = new Uri(url, UriKind.Absolute);

                // The scheme check comes before the host and format checks, so a wrong scheme is
                // reported even when other parts are also bad.
                if (uri.Scheme != StringResolver.Resolve("", 57858))
                {
                    validationError = string.Format(StringResolver.Resolve("", 60454), Resources.Texts.TextsCF.OpcUaClientUrlMustStartWith, StringResolver.Resolve("", 58323));
                    return false;
                }

                if (string.IsNullOrEmpty(uri.Host))
                {
                    validationError = Resources.Texts.TextsCF.OpcUaClientUrlMustContainAHost;
                    return false;
                }

                // Rejects input that parses but contains characters the URI rules would require
                // escaping, instead of silently normalizing it.
                if (!uri.IsWellFormedOriginalString())
                {
                    validationError = Resources.Texts.TextsCF.OpcUaClientUrlIsNotWellFormed;
                    return false;
                }
            }
            catch (Exception e)
            {
                validationError = e.Message;
                return false;
            }

            // Uri.ToString returns the canonical form, so a host given in capitals comes back in
            // lower case.
            correctedUrl = uri.ToString();
            return true;
        }
        #endregion

        #region Protected Methods
        protected override void Init()
        {
            // Design mode returns before any client setup, so clientConnectionId keeps its
            // constructor value and no events are subscribed.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            // Simulation mode also skips the client, which matches IsControllerConnected reporting
            // true in that mode.
            if (PeldevioApplication.IsInDataSourceSimulationMode)
            {
                return;
            }

            OpcUaConnectionSecurityOptions securityOptions = new OpcUaConnectionSecurityOptions(MessageSecurityMode, SecurityPolicy);

            // Clamps the rate to at least 50 ms: a minimum of 20 gives 50, while 200 stays 200.
            effectiveUpdateRate = MinimumUpdateRate > 50 ? MinimumUpdateRate : 50;

            // The returned id identifies this connection in every later client call, including
            // IsServerConnected.
            clientConnectionId = DaClient.Init(DataSourceContainer.Name, Url, securityOptions);

            // Subscribes after the id is known so event handling can match notifications to this
            // connection.
            SubscribeEvents();
        }

        /// <summary>
        /// Runs the data source and starts connecting and the data source timers.
        /// </summary>
        protected override void Run()
        {
            // The base run comes before connecting so the base data-source state is set up first;
            // the timers start after BeginConnect.
            base.Run();
            BeginConnect();
            StartItemsCheckTimer();
            StartReconnectTimer();
            StartWriteTimer();
        }

        /// <summary>
        /// Reads the data item value by cookie.
        /// </summary>
        /// <param name="cookie">DataSource Cookie</param>
        /// <param name="shouldWaitForPendingWrite">True if caller wants to wait for pending write to be processed</param>
        protected override bool Read(int cookie, bool shouldWaitForPendingWrite)
        {
            // Wraps the cookie in an AsyncWriteOperations instance whose pendingCount holds the
            // cookie value.
            AsyncWriteOperations operations = new AsyncWriteOperations();
            operations.owner = this;
            operations.pendingCount = cookie;

            // Cookie 0 is never a valid item, so the read fails at once without touching the
            // thread pool.
            if (operations.pendingCount == 0)
            {
                return false;
            }

            if (!shouldWaitForPendingWrite)
            {
                // Runs the async call on the thread pool and blocks on its result, so the caller's
                // thread waits without resuming on its own synchronization context.
                return Task.Run(() => operations.StartSubscriptionAsync()).GetAwaiter().GetResult();
            }
            else
            {
                // The waiting path runs StopSubscriptionAsync instead, again blocking until it
                // completes.
                return Task.Run(() => operations.StopSubscriptionAsync()).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Zero is rejected before the lookup; any other cookie must already be registered in
        /// dataItems.
        /// </summary>
        protected override bool IsValidDevice(int cookie) => cookie != 0 && dataItems.TryGetValue(cookie, out _);

        /// <summary>
        /// Gets all data items which aren't connected yet.
        /// </summary>
        protected override List<IDataItem> FindUnconnectedDataItems()
        {
            return UnconnectedDataItems;
        }

        /// <summary>
        /// Returns true without reading only when the item is active, has good quality and
        /// ContainsCookie is false; any other combination falls through to a blocking Read.
        /// </summary>
        protected override bool ReadValueFromController(int cookie)
        {
            if (IsActive(cookie))
            {
                if (IsGoodQuality(cookie))
                {
                    if (!ContainsCookie(cookie))
                    {
                        return true;
                    }
                }
            }

            // Passes true, so this path always takes the StopSubscriptionAsync branch of Read.
            return Read(cookie, true);
        }
        #endregion
    }
}
