/*
 * Contract for an OPC UA data-access client service. Init returns a uint, and every other method
 * takes a uint clientConnectionId as its first argument, so one service can hold several
 * connections. Data items are set with ReplaceAllDataItemsAsync, which returns int cookies. The
 * type, read, write and subscribe calls take cookie arrays of that kind. Value changes and server
 * information come back through the two events.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
  internal interface IOpcUaDaClientService
  {
    event EventHandler<OpcUaDataChangeEventArgs> ValueChange;
    event EventHandler<ServerInfoArgs> ServerInfo;
    uint Init(string controllerName, string url, OpcUaConnectionSecurityOptions securityOptions);

    Task<bool> ConnectAsync(uint clientConnectionId, string userName, string password,
      uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval);

    Task<bool> DisconnectAsync(uint clientConnectionId);

    bool IsServerConnected(uint clientConnectionId);

    /// <summary>
    /// Error carries a failure code next to the Success flag and the cookie array.
    /// </summary>
    Task<(bool Success, int[] Cookies, int Error)> ReplaceAllDataItemsAsync(uint clientConnectionId, OpcUaAddressDescriptor[] addresses);

    bool GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[] dataTypes);

    /// <summary>
    /// ItemSuccess gives a per-cookie result alongside the overall Success flag.
    /// </summary>
    Task<(bool Success, object[] Values, bool[] ItemSuccess)> ReadAsync(uint clientConnectionId, int[] cookies);

    Task<(bool Success, bool[] ItemSuccess)> WriteAsync(uint clientConnectionId, int[] cookies, object[] writeValues);

    /// <summary>
    /// The interval and queue-size arrays are parallel to cookies, and count gives how many entries
    /// to use.
    /// </summary>
    Task<(bool Success, int Error, bool[])> SubscribeAsync(uint clientConnectionId, int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count);

    Task<bool> UnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count);

    Task<bool> UnSubscribeAllAsync(uint clientConnectionId);
  }
}
