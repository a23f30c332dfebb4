using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Api.Lifecycle;
using Microsoft.Extensions.Logging;
using Opc.Ua;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient;

/// <summary>
/// Implementation of the IOpcUaDaClientService interface for Client (CF) side of the connection
/// </summary>
internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, IStoppable
{
  /// <summary>
  /// Dictionary to store OPC connection information for OPC servers indexed by connection ID
  /// </summary>
  private readonly Dictionary<uint, ItemKey> m_ConnectionIdDictionary;

  /// <summary>
  /// Lock object for the connection ID dictionary
  /// </summary>
  private readonly object m_ConnectionIdDictionaryLock;

  /// <summary>
  /// Lock object for callback processing
  /// </summary>
  private readonly object m_CallBackSynchObject;

  /// <summary>
  /// Dictionary to store callback locks per client ID
  /// </summary>
  private readonly Dictionary<uint, object> m_ClientIdCallbackLock;

  /// <summary>
  /// Dictionary to store connection security options per connection ID
  /// </summary>
  private readonly ConcurrentDictionary<uint, OpcUaConnectionSecurityOptions> m_ConnectionSecurityOptions;

  /// <summary>
  /// Dictionary to track connection status per connection ID
  /// </summary>
  private readonly Dictionary<uint, bool> m_ServerConnected;

  /// <summary>
  /// Lock object for server connection status tracking
  /// </summary>
  private readonly object m_ServerConnectedLock;

  /// <summary>
  /// The underlying OPC UA client wrapper
  /// </summary>
  protected OpcUaClient m_UaClientSdkWrapper;

  /// <summary>
  /// Callback delegate for data change notifications
  /// </summary>
  private OpcUaTypeHelper.DataChangeCallback m_DataChangeCallback;

  /// <summary>
  /// Internal flag for disposal state
  /// </summary>
  private bool m_IsDisposing;

  /// <summary>
  /// Internal flag for disposal state
  /// </summary>
  private bool m_IsDisposed;

  /// <summary>
  /// Event emitted when value has changed. Argument will be a collection of all changed items
  /// </summary>
  private EventHandler<OpcUaDataChangeEventArgs> m_ValueChange;

  /// <summary>
  /// Event emitted when server information is updated
  /// </summary>
  private EventHandler<ServerInfoArgs> m_ServerInfo;

  /// <summary>
  /// delegate will be passed to the OPC UA client wrapper and it will be called whenever OPC UA stack reports about connection change
  /// </summary>
  private OpcUaTypeHelper.ConnectionStatusChangedCallback m_ConnectionStatusChangedCallback;

  /// <summary>
  /// Callback for UI thread ServerInfo events
  /// </summary>
  private WaitCallback m_DoFireServerInfoCallback;

  /// <summary>
  /// Callback for UI thread ValueChange events
  /// </summary>
  private WaitCallback m_DoFireValueChangeCallback;

  /// <summary>
  /// Current connection ID, incremented for each new connection
  /// </summary>
  private uint m_ConnectionIDs;

  /// <summary>
  /// Semaphore for thread-safe initialization
  /// </summary>
  private readonly SemaphoreSlim m_InitSemaphore = new SemaphoreSlim(1, 1);

  /// <summary>
  /// Flag indicating whether the service has been initialized
  /// </summary>
  private bool m_Initialized;

  /// <summary>
  /// Certificate handling strategy
  /// </summary>
  private readonly ICertificateStrategy m_CertificateStrategy;

  /// <summary>
  /// Session certificate trust handler
  /// </summary>
  private readonly ISessionCertificateTrust m_SessionCertificateTrust;

  /// <summary>
  /// Internal constructor - used by OpcUaDaClient facade
  /// </summary>
  /// <param name="certificateHandler">Certificate handler strategy</param>
  /// <param name="sessionCertificateTrust">Session certificate trust handler</param>
  internal OpcUaDaClientServiceCF(ICertificateStrategy certificateHandler, ISessionCertificateTrust sessionCertificateTrust)
  {
    // The plain dictionaries here are shared between threads only under their matching lock
    // objects; the security options use a concurrent dictionary and need no lock.
    m_ConnectionIdDictionary = new Dictionary<uint, ItemKey>();
    m_ConnectionSecurityOptions = new ConcurrentDictionary<uint, OpcUaConnectionSecurityOptions>();
    m_CallBackSynchObject = new object();
    m_ServerConnectedLock = new object();
    m_ConnectionIdDictionaryLock = new object();
    m_ServerConnected = new Dictionary<uint, bool>();
    m_SessionCertificateTrust = sessionCertificateTrust;
    m_CertificateStrategy = certificateHandler;
    // One lock object per client id, kept separate from m_CallBackSynchObject.
    m_ClientIdCallbackLock = new Dictionary<uint, object>();
  }

  /// <summary>
  /// Gets a value indicating whether the service is shutting down (disposing or the application).
  /// </summary>
  private bool IsShuttingDown
  {
    // Also true while the whole application is shutting down, not just this service, so checks
    // against this flag stop work in both cases.
    get { return m_IsDisposed || m_IsDisposing || PeldevioApplication.IsShuttingDown; }
  }

  #region events

  /// <summary>
  /// Event that is fired when an OPC value is changed
  /// </summary>
  protected virtual event EventHandler<OpcUaDataChangeEventArgs> ValueChange
  {
    add => m_ValueChange += value;
    remove => m_ValueChange -= value;
  }

  /// <summary>
  /// Event that is fired when server information is updated
  /// </summary>
  protected virtual event EventHandler<ServerInfoArgs> ServerInfo
  {
    add => m_ServerInfo += value;
    remove => m_ServerInfo -= value;
  }

  #endregion events

  #region ProcessWatch

  /// <summary>
  /// Initializes the OPC UA DA client service.
  /// </summary>
  /// <returns>0 if succeeded else return a win32 error</returns>
  protected virtual Task<int> OpcInit(OpcUaTypeHelper.ConnectionStatusChangedCallback connectionStatusChangedCallback, OpcUaTypeHelper.DataChangeCallback dataChangeCallback)
  {
    // A new wrapper replaces any earlier instance without cleaning it up, so this is expected to
    // run once per service lifetime.
    m_UaClientSdkWrapper = new OpcUaClient();
    // The configuration factory is passed as a method group, so the wrapper decides when the
    // application configuration is built.
    return m_UaClientSdkWrapper.Init(m_CertificateStrategy.CreateApplicationConfiguration, connectionStatusChangedCallback, dataChangeCallback, m_SessionCertificateTrust);
  }

  /// <summary>
  /// Deinitializes the OPC UA DA client service.
  /// </summary>
  protected virtual int OpcCleanup()
  {
    // Returns 0 when OpcInit never created the wrapper, so cleanup before initialization reports
    // success.
    return m_UaClientSdkWrapper?.Cleanup() ?? 0;
  }

  /// <summary>
  /// Connects to an OPC server through the UA protocol
  /// </summary>
  /// <param name="clientConnectionId">Connection id</param>
  /// <param name="url">URL to the OPC server</param>
  /// <param name="userName">Username to use for authenticating</param>
  /// <param name="password">Password to use for authenticating</param>
  /// <param name="maxNumberOfSubscriptions">Max number of subscriptions the service can have</param>
  /// <param name="maxSubscriptionItems">Max number of items for each subscription</param>
  /// <param name="commonPublishingInterval">Common publishing time</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcConnectAsync(uint clientConnectionId, string url, string userName,
                                                    string password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems,
                                                    double commonPublishingInterval)
  {
    // ConfigureAwait(false) lets the continuation run on a pool thread, so code after the await
    // must not rely on the UI thread. The same applies to the other async wrappers in this class.
    return await ConnectAsync(clientConnectionId, url, userName, password, maxNumberOfSubscriptions,
                              maxSubscriptionItems, commonPublishingInterval).ConfigureAwait(false);
  }

  /// <summary>
  /// Disconnect from the currently connected server
  /// </summary>
  /// <param name="clientConnectionId">The connection id client id</param>
  /// <param name="disableCallback">set to true if the callback will be disabled</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcDisconnectAsync(uint clientConnectionId, bool disableCallback)
  {
    // When disableCallback is true, the wrapper is asked not to raise callbacks for this
    // disconnect.
    return await m_UaClientSdkWrapper.DisconnectAsync(clientConnectionId, disableCallback)
                                       .ConfigureAwait(false);
  }

  /// <summary>
  /// Get a collection of supported data types for a list of items
  /// </summary>
  /// <param name="clientConnectionId">Client connection id</param>
  /// <param name="cookies">Tag list to learn datatype for</param>
  /// <param name="count">Number of items in the tag list</param>
  /// <param name="dataTypes">Will contain the type of the item when returned</param>
  /// <returns><para>VT_EMPTY = -1</para>
  /// <para>VT_NULL = 1  </para>
  /// <para>VT_I2 = 2  </para>
  /// <para>VT_I4 = 3  </para>
  /// <para>VT_R4 = 4  </para>
  /// <para>VT_R8 = 5  </para>
  /// <para>VT_CY = 6</para>
  /// <para>VT_DATE = 7</para>
  /// <para>VT_BSTR = 8  </para>
  /// <para>VT_BOOL = 11  </para>
  /// <para>VT_VARIANT = 12</para> 
  /// <para>VT_I1 = 16</para>
  /// <para>VT_UI1 = 17  </para>
  /// <para>VT_UI2 = 18  </para>
  /// <para>VT_UI4 = 19  </para>
  /// <para>VT_I8 = 20  </para>
  /// <para>VT_UI8 = 21  </para>
  /// <para>VT_ARRAY = 0x2000 = 8192   </para>
  /// </returns>
  protected virtual int OpcGetBeDataTypes(uint clientConnectionId, int[] cookies, uint count, int[] dataTypes)
  {
    // The dataTypes array is filled by the wrapper and must hold at least count entries. The
    // return codes listed above are the type values it reports.
    return m_UaClientSdkWrapper.GetBeDataTypes(clientConnectionId, cookies, count, dataTypes);
  }

  /// <summary>
  /// Reads synchronous from cache asynchronous from device
  /// </summary>
  /// <param name="clientConnectionId">The client id</param>
  /// <param name="cookies">The cookies to use for reading data</param>
  /// <param name="count">Number of tags to read</param>
  /// <param name="readVariants">Buffer for returned values</param>
  /// <param name="readResults">Buffer for result codes for each item read</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcReadAsync(uint clientConnectionId, int[] cookies, uint count,
                                                 Variant[] readVariants, int[] readResults)
  {
    // The readVariants and readResults buffers are filled in place and must each hold at least
    // count entries.
    return await m_UaClientSdkWrapper.ReadAsync(clientConnectionId, cookies, count, readVariants, readResults)
                                     .ConfigureAwait(false);
  }

  /// <summary>
  /// Writes data to an server synchron (Write at Device)
  /// </summary>
  /// <param name="clientConnectionId">The client id</param>
  /// <param name="cookies">The cookies to used for writing data</param>
  /// <param name="writeVariants">The values to write. The number of values must be same count as number of cookies</param>
  /// <param name="writeResults">These codes will represent if the call succeeded or if it faild. <para>PELDEVIO_E_INVALIDARG (win32 value 87).</para><para>Ensure the provided arrays are large enough.</para></param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcWriteAsync(uint clientConnectionId, int[] cookies, uint count, Variant[] writeVariants, int[] writeResults)
  {
    // The writeVariants and writeResults arrays must hold at least count entries, matching the
    // cookies array.
    return await m_UaClientSdkWrapper.WriteAsync(clientConnectionId, cookies, count, writeVariants, writeResults)
                                     .ConfigureAwait(false);
  }

  /// <summary>
  /// Subscribes to an list of tags
  /// </summary>
  /// <param name="clientConnectionId">The client id</param>
  /// <param name="cookies">The cookies to use for Subscribing tags. These must be added before you can Subscribe</param>
  /// <param name="publishingIntervals">These intervals will be used if subscribing to asynchron data</param>
  /// <param name="samplingIntervals">These intervals will be used if subscribing to asynchron data</param>
  /// <param name="queueSizes">This option will determine how many datachange can be queued in the event-subscription. If you don't subscribe synchron the DataChange events will cme cyclic as UaPeldevio has to drill the OPC-Server more often.</param>
  /// <param name="count">Number of items to Subscribe</param>
  /// <param name="subscribeResults" />
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcSubscribeAsync(uint clientConnectionId, int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
  {
    // The per-item arrays are read by index up to count, so each must hold at least count entries.
    return await m_UaClientSdkWrapper.SubscribeAsync(clientConnectionId, cookies, publishingIntervals, samplingIntervals, queueSizes, count, subscribeResults)
                                     .ConfigureAwait(false);
  }

  /// <summary>
  /// Unsubscribes tags
  /// </summary>
  /// <param name="clientConnectionId">The client id</param>
  /// <param name="cookies">The cookies to usefor Unsubscribing tags</param>
  /// <param name="count">Number of tags to unsubscribe</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcUnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
  {
    return await m_UaClientSdkWrapper.UnSubscribeAsync(clientConnectionId, cookies, count).ConfigureAwait(false);
  }

  /// <summary>
  /// Unsubscribes all tags for a client
  /// </summary>
  /// <param name="clientConnectionId">The client id</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual async Task<int> OpcUnSubscribeAllAsync(uint clientConnectionId)
  {
    return await m_UaClientSdkWrapper.UnSubscribeAllAsync(clientConnectionId).ConfigureAwait(false);
  }

  #endregion ProcessWatch

  #region BrowseInformationModel

  /// <summary>
  /// Adds data items for a client
  /// </summary>
  /// <param name="clientConnectionId">The client used to Add the items</param>
  /// <param name="addresses">List of item addresses to add</param>
  /// <param name="count">Number of addresses in the list</param>
  /// <param name="cookies">Items added, unique identifier for the items</param>
  /// <returns><para>Returns 0 if successful. Else an ENERR.DLL value is returned</para></returns>
  protected virtual int OpcAddDataItems(uint clientConnectionId, OpcUaAddressDescriptor[] addresses,
                                        uint count, int[] cookies)
  {
    // Reports success without filling in cookies, so callers get back the array contents they
    // passed in.
    return 0;
  }

  #endregion BrowseInformationModel

  #region Functions

  /// <summary>
  /// Clear Variants allocated by wrapper unmanaged
  /// </summary>
  /// <param name="variants">IntPtr to array of variants</param>
  /// <param name="count">Nuber of variants in array to clear</param>
  /// <returns>0 if succeeded else return a win32 error</returns>
  protected virtual int OpcClearVariants(IntPtr variants, uint count)
  {
    // This is for interop only use, so not implemented in .NET
    return -2147467259;
  }

  #endregion

  /// <summary>
  /// Add a new connection to the dictionary
  /// </summary>
  /// <param name="controllerName">The name of the controller e.g. MyPLC</param>
  /// <param name="url">The url to the controller e.g. opc.tcp://localhost:5699/Peldevio_NG</param>
  /// <param name="securityOptions">Options for security for the connection</param>
  /// <returns>the id that is the key to the connection dictionary</returns>
  protected virtual uint Init(string controllerName, string url, OpcUaConnectionSecurityOptions securityOptions)
  {
    uint newConnectionId;

    // Both delegates are created once and then reused on every later Init, so the wrapper keeps
    // receiving the same delegate instances across connections. The data change delegate is only
    // assigned together with the status delegate.
    if (m_ConnectionStatusChangedCallback == null)
    {
      m_ConnectionStatusChangedCallback = OnConnectionStatusChanged;
      m_DataChangeCallback = OnDataChange;
    }

    var addressDescriptor = new ItemKey
                      {
                        First = controllerName,
                        Second = url
                      };

    // Registering the same controller name and url again returns the existing id instead of
    // creating a duplicate entry, which makes Init repeatable for one endpoint.
    newConnectionId = GetConnectionId(addressDescriptor);

    if (newConnectionId == 0)
    {
      // Ids start at 1 because zero is what GetConnectionId returns when the controller/url pair
      // is unknown, so zero never names a registered connection. The increment happens outside the
      // dictionary lock, so two concurrent Init calls for new pairs are not kept apart by it.
      m_ConnectionIDs++;
      newConnectionId = m_ConnectionIDs;

      lock (m_ConnectionIdDictionaryLock)
      {
        m_ConnectionIdDictionary.Add(newConnectionId, addressDescriptor);
      }
    }

    // The security options are always overwritten, even for an id that already existed, so the
    // last Init call for an endpoint decides the options that apply to it.
    m_ConnectionSecurityOptions[newConnectionId] = securityOptions;

    return newConnectionId;
  }

  /// <summary>
  /// Stops the OPC UA service and disposes resources
  /// </summary>
  protected virtual void Cleanup()
  {
    // Skips the wrapper cleanup entirely until initialization has completed.
    if (!m_Initialized)
    {
      return;
    }

    OpcCleanup();
  }

  /// <summary>
  /// Connects to an OPC server through the UA protocol.
  /// </summary>
  /// <param name="clientConnectionId">The id of the connection to be used to identify the connection</param>
  /// <param name="userName">Username to use for authenticating</param>
  /// <param name="password">Password to use for authenticating</param>
  /// <param name="maxNumberOfSubscriptions">OPC item subscriptions.</param>
  /// <param name="maxSubscriptionItems">Maximum number of items that can be subscribed to.</param>
  /// <param name="commonPublishingInterval">Common OPC UA publishing time in milliseconds. </param>
  /// <returns>true if connected, otherwise false</returns>
  protected virtual async Task<bool> ConnectAsync(uint clientConnectionId,
                                                  string userName,
                                                  string password,
                                                  uint maxNumberOfSubscriptions,
                                                  uint maxSubscriptionItems,
                                                  double commonPublishingInterval)
  {
    string url;
    int errorCode;
    lock (m_ConnectionIdDictionaryLock)
    {
      // The indexer throws KeyNotFoundException when the id was never returned by Init, so Init
      // must run for this id before connecting.
      url = m_ConnectionIdDictionary[clientConnectionId].Second;
    }

    // The wrapper exists only once OpcInit has run (on the first connect), so before that
    // nothing is logged here.
    m_UaClientSdkWrapper?.m_Logger.LogInformation("OpcUaDataAccessClientServiceCF.Connect *Begin* New managed wrapper");
    errorCode = await OpcConnectAsync(clientConnectionId, url, userName, password,
                                       maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval)
                .ConfigureAwait(false);

    // Only an exact success code counts as connected; any other return value from the wrapper,
    // including a warning code, is recorded as not connected.
    var connected = errorCode == Constants.S_OK;
    // SetIsServerConnected adds or replaces the status under m_ServerConnectedLock, so a second
    // ConnectAsync for the same id replaces the earlier entry. Its "changed" result is not needed here.
    SetIsServerConnected(clientConnectionId, connected);
    return connected;
  }
}
