/*
 * Keeps a set of OPC UA connections, keyed by a caller-chosen connection id, that share the
 * callbacks, configuration factory and certificate store accessor stored by Init. Init must run
 * before ConnectAsync, which otherwise fails. ConnectAsync creates one connection per id, each
 * with its own configuration from the factory, and reuses it on later calls. The read, write,
 * subscribe and item methods look up the connection by id, fail when it is missing or
 * disconnected, and forward to it. Results are int codes: 0 for success, a single fixed failure
 * code otherwise.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcUaClient;

using Common.Runtime;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Peldevio.ApplicationFramework.Tools.OpcUaClient.CertificateHandling;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using log4net;
using Opc.Ua;
using Opc.Ua.Configuration;
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

internal class OpcUaClient : IDisposable
{
	#region Constructor, Destructor

	public OpcUaClient()
	{
		m_ConnectionDictionary = new();
	}

	/// <summary>
	/// Disposes every connection and empties the dictionary, so later calls for any id fail the
	/// lookup. It also drops both callbacks.
	/// </summary>
	public void Dispose()
	{
		foreach (OpcUaConnection con in m_ConnectionDictionary.Values)
		{
			con.Dispose();
		}
		m_ConnectionDictionary.Clear();
		GC.SuppressFinalize(this);
		m_ConnectionStatusChanged = null;
		m_DataChangeCallback = null;
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Stores the callbacks and the factory before any check, so they are kept even when the
	/// certificate check fails. An exception from the check is logged and turned into the failure
	/// code.
	/// </summary>
	public async Task<int> Init(Func<ITelemetryContext, ApplicationConfiguration> configCreator, OpcUaTypeHelper.ConnectionStatusChangedCallback connectionStatusChangedCallback, OpcUaTypeHelper.DataChangeCallback dataChangeCallback, ISessionCertificateTrust sessionCertificateTrust)
	{
		m_SessionCertificateTrust = sessionCertificateTrust;
		m_ConnectionStatusChanged = connectionStatusChangedCallback;
		m_DataChangeCallback = dataChangeCallback;
		m_ConfigCreator = configCreator;
		m_Configuration = configCreator(TelemetryContext);

		// Every connection shares this one accessor to the configuration's rejected certificate
		// store.
		m_CertificateStoreAccessor = new CertificateStoreAccessor(m_Configuration.SecurityConfiguration.RejectedCertificateStore, TelemetryContext);

		var application = new ApplicationInstance(TelemetryContext);
		application.ApplicationConfiguration = m_Configuration;
		// The application instance certificate can be created automatically only in development
		// mode. Otherwise the check relies on a certificate that already exists.
		application.DisableCertificateAutoCreation = !GlobalsBase.IsInDevelopmentMode;

		// Loads the configuration's security settings into its validator before the certificate
		// check runs.
		await m_Configuration.CertificateValidator.UpdateAsync(m_Configuration).ConfigureAwait(false);

		try
		{
			bool certOk = await application.CheckApplicationInstanceCertificatesAsync(silent: false).ConfigureAwait(false);
			return certOk ? 0 : unchecked((int)0x80004005);
		}
		catch (Exception exception)
		{
			Log.Error("exception", exception);
			return unchecked((int)0x80004005);
		}
	}

	public async Task<int> ConnectAsync(uint clientConnectionId, string url, string? userName, string? password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval, OpcUaConnectionSecurityOptions securityOptions)
	{
		// These fields are set only by Init, so this guard fails any call made before Init.
		if (m_ConfigCreator == null || m_CertificateStoreAccessor == null)
		{
			Log.Error("Invalid init function passed or invalid certificate store");
			return unchecked((int)0x80004005);
		}

		OpcUaConnection? newConnection = null;
		var configToPass = m_Configuration;

		// An id with no connection gets a fresh configuration and a new connection. GetOrAdd then
		// decides which connection wins. If two calls for id 7 race, both build connections, but
		// only the first one added is kept.
		var result = m_ConnectionDictionary.TryGetValue(clientConnectionId, out var existingConnection);
		if (!result)
		{
			configToPass = m_ConfigCreator(TelemetryContext);

			await configToPass.CertificateValidator.UpdateAsync(configToPass).ConfigureAwait(false);

			newConnection = new(configToPass, m_DataChangeCallback, m_ConnectionStatusChanged, m_CertificateStoreAccessor, m_SessionCertificateTrust, securityOptions);
			existingConnection = m_ConnectionDictionary.GetOrAdd(clientConnectionId, newConnection);
		}
		else
		{
			// A reused connection keeps the configuration it was built with.
			configToPass = null;
		}

		// no need to clean up the config, it will get cleaned up with the connection
		if (existingConnection != newConnection)
		{
			newConnection?.Dispose();
		}

		// Also overwrites the options of a reused connection, before any reconnect.
		existingConnection.SecurityOptions = securityOptions;

		// A connection that is already connected is not connected again. The Connected status is
		// still reported below.
		if (!existingConnection.IsConnected())
		{
			var err = await existingConnection.ConnectAsync(clientConnectionId, url, userName, password, maxNumberOfSubscriptions, maxSubscriptionItems, commonPublishingInterval).ConfigureAwait(false);
			if (err != 0)
			{
				return unchecked((int)0x80004005);
			}
		}

		m_ConnectionStatusChanged?.Invoke(clientConnectionId, OpcUaTypeHelper.UAServerStatus.Connected);

		return 0;
	}

	/// <summary>
	/// Clears only the callbacks. Connections stay in the dictionary, and any connection created
	/// afterwards receives null callbacks.
	/// </summary>
	internal int Cleanup()
	{
		m_ConnectionStatusChanged = null;
		m_DataChangeCallback = null;

		return 0;
	}

	/// <summary>
	/// With disableCallback false, the connection stays in the dictionary, so a later ConnectAsync
	/// with the same id reuses it. With true, it is removed and disposed. Returns the disconnect
	/// result, or 0 if it was not connected.
	/// </summary>
	internal async Task<int> DisconnectAsync(uint clientConnectionId, bool disableCallback)
	{
		OpcUaConnection? connectionToClose = GetConnectionFromId(clientConnectionId);
		if (connectionToClose is null)
		{
			return unchecked((int)0x80004005);
		}

		if (disableCallback)
		{
			connectionToClose.DisableCallbacks();
		}

		// stuff to call before disconnect
		var ret = 0;
		if (connectionToClose.IsConnected())
		{
			ret = await connectionToClose.DisconnectAsync().ConfigureAwait(false);
		}

		// stuff after disconnect like cleanup here
		if (disableCallback)
		{
			m_ConnectionDictionary.TryRemove(clientConnectionId, out var _);
			connectionToClose.Dispose();
		}

		return ret;
	}


	/// <summary>
	/// The count is checked before the lookup, so a count of 0 returns 0 even for an unknown id.
	/// The other forwarding methods check the connection first.
	/// </summary>
	internal int GetBeDataTypes(uint clientConnectionId, int[] cookies, uint count, int[] dataTypes)
	{
		if (count == 0)
		{
			return 0;
		}

		var connection = GetConnectionFromId(clientConnectionId);

		if (connection is null)
		{
			return unchecked((int)0x80004005);
		}

		if (!connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		return connection.GetBeDataTypes(cookies, count, dataTypes);
	}

	/// <summary>
	/// An unknown or disconnected id fails here even when count is 0.
	/// </summary>
	internal async Task<int> ReadAsync(uint clientConnectionId, int[] cookies, uint count, Variant[] readValues, int[] readResults)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		if (count == 0)
		{
			return 0;
		}

		return await connection.ReadAsync(cookies, count, readValues, readResults).ConfigureAwait(false);
	}

	internal async Task<int> WriteAsync(uint clientConnectionId, int[] cookies, uint count, Variant[] writeValues, int[] writeResults)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		if (count == 0)
		{
			return 0;
		}

		return await connection.WriteAsync(cookies, count, writeValues, writeResults).ConfigureAwait(false);
	}

	internal async Task<int> SubscribeAsync(uint clientConnectionId, int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count, int[] subscribeResults)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		if (count == 0)
		{
			return 0;
		}

		return await connection.SubscribeAsync(cookies, publishingIntervals, samplingIntervals, queueSizes, count, subscribeResults).ConfigureAwait(false);
	}

	internal async Task<int> UnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		if (count == 0)
		{
			return 0;
		}

		return await connection.UnSubscribeAsync(cookies, count).ConfigureAwait(false);
	}

	/// <summary>
	/// Has no count, so only a missing or disconnected connection makes it fail.
	/// </summary>
	internal async Task<int> UnSubscribeAllAsync(uint clientConnectionId)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return unchecked((int)0x80004005);
		}

		return await connection.UnSubscribeAllAsync().ConfigureAwait(false);
	}

	/// <summary>
	/// On failure, returns a zero-filled item result array of length count beside the failure code,
	/// so callers always get an array.
	/// </summary>
	internal async Task<(int retVal, int[] itemResults)> ReplaceAllDataItemsAsync(uint clientConnectionId, OpcUaAddressDescriptor[] addresses, uint count)
	{
		var connection = GetConnectionFromId(clientConnectionId);
		if (connection is null || !connection.IsConnected())
		{
			return (unchecked((int)0x80004005), new int[count]);
		}

		return await connection.ReplaceAllDataItemsAsync(addresses, count).ConfigureAwait(false);
	}

	#endregion

	#region Private methods

	/// <summary>
	/// Returns null when the id has no connection.
	/// </summary>
	private OpcUaConnection? GetConnectionFromId(uint clientConnectionId)
	{
		OpcUaConnection? connection = null;
		m_ConnectionDictionary.TryGetValue(clientConnectionId, out connection);
		return connection;
	}

	#endregion

	#region Private members

	private static readonly ILog Log = LogManager.GetLogger(typeof(OpcUaClient));
	/// <summary>
	/// A single telemetry context is shared by all instances and by every configuration the factory
	/// builds.
	/// </summary>
	private static readonly ITelemetryContext TelemetryContext = new FileLoggedTelemetry();
	internal readonly Microsoft.Extensions.Logging.ILogger m_Logger = new Log4NetLogger(Log);
	/// <summary>
	/// Keyed by clientConnectionId. It is concurrent because ConnectAsync relies on GetOrAdd to
	/// settle races for the same id.
	/// </summary>
	private ConcurrentDictionary<uint, OpcUaConnection> m_ConnectionDictionary;
	private OpcUaTypeHelper.ConnectionStatusChangedCallback? m_ConnectionStatusChanged;
	private OpcUaTypeHelper.DataChangeCallback? m_DataChangeCallback;
	private ApplicationConfiguration? m_Configuration = null;
	private Func<ITelemetryContext, ApplicationConfiguration>? m_ConfigCreator = null;
	private ICertificateStoreAccessor? m_CertificateStoreAccessor = null;
	private ISessionCertificateTrust? m_SessionCertificateTrust = null;
	#endregion
}
