/*
 * Implements IOpcUaDaClientService without any OPC UA traffic: each member returns at once with a
 * fixed result, or with a per-item array sized to the given cookies, and async members hand back
 * already completed tasks.
 */
using System;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcUaCommon;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal class NullOpcUaDaClientService : IOpcUaDaClientService, IDisposable
    {
        /// <summary>
        /// The explicit interface events below forward add and remove to these private events,
        /// which keep the subscribed handlers.
        /// </summary>
        private event EventHandler<OpcUaDataChangeEventArgs> ValueChange;
        private event EventHandler<ServerInfoArgs> ServerInfo;

        event EventHandler<OpcUaDataChangeEventArgs> IOpcUaDaClientService.ValueChange
        {
            add { ValueChange += value; }
            remove { ValueChange -= value; }
        }

        event EventHandler<ServerInfoArgs> IOpcUaDaClientService.ServerInfo
        {
            add { ServerInfo += value; }
            remove { ServerInfo -= value; }
        }

        /// <summary>
        /// Returns connection id 0 whatever controller, URL or security options are passed.
        /// </summary>
        uint IOpcUaDaClientService.Init(string controllerName, string url, OpcUaConnectionSecurityOptions securityOptions)
        {
            return 0u;
        }

        /// <summary>
        /// Connecting reports success, yet IsServerConnected still answers false for the same id.
        /// </summary>
        Task<bool> IOpcUaDaClientService.ConnectAsync(uint clientConnectionId, string userName, string password, uint maxNumberOfSubscriptions, uint maxSubscriptionItems, double commonPublishingInterval)
        {
            return Task.FromResult(true);
        }

        Task<bool> IOpcUaDaClientService.DisconnectAsync(uint clientConnectionId)
        {
            return Task.FromResult(true);
        }

        bool IOpcUaDaClientService.IsServerConnected(uint clientConnectionId)
        {
            return false;
        }

        /// <summary>
        /// Reports failure with an empty cookie array and error 0, so callers get no item cookies
        /// to pass on.
        /// </summary>
        Task<(bool Success, int[] Cookies, int Error)> IOpcUaDaClientService.ReplaceAllDataItemsAsync(uint clientConnectionId, Interfaces.OpcUaClient.Dotnet.OpcUaAddressDescriptor[] addresses)
        {
            return Task.FromResult((false, new int[0], 0));
        }

        bool IOpcUaDaClientService.GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[] dataTypes)
        {
            dataTypes = new BEDATATYPE[0];
            return false;
        }

        /// <summary>
        /// Reports overall success but with empty value and quality arrays, even when cookies are
        /// given; three cookies still yield zero values.
        /// </summary>
        Task<(bool Success, object[] Values, bool[] ItemSuccess)> IOpcUaDaClientService.ReadAsync(uint clientConnectionId, int[] cookies)
        {
            var values = new object[0];
            var qualities = new bool[0];
            return Task.FromResult((true, values, qualities));
        }

        /// <summary>
        /// The result array has one false entry per cookie, or length 0 when cookies is null
        /// through the ?? fallback; three cookies give three false entries with overall false.
        /// </summary>
        Task<(bool Success, bool[] ItemSuccess)> IOpcUaDaClientService.WriteAsync(uint clientConnectionId, int[] cookies, object[] writeValues)
        {
            var results = new bool[cookies?.Length ?? 0];
            return Task.FromResult((false, results));
        }

        /// <summary>
        /// Same per-cookie sizing as WriteAsync, with subscription id 0 and overall failure.
        /// </summary>
        Task<(bool Success, int Error, bool[])> IOpcUaDaClientService.SubscribeAsync(uint clientConnectionId, int[] cookies, double[] publishingIntervals, double[] samplingIntervals, uint[] queueSizes, uint count)
        {
            var intSubscriptionId = 0;
            var results = new bool[cookies?.Length ?? 0];
            return Task.FromResult((false, intSubscriptionId, results));
        }

        Task<bool> IOpcUaDaClientService.UnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
        {
            return Task.FromResult(false);
        }

        Task<bool> IOpcUaDaClientService.UnSubscribeAllAsync(uint clientConnectionId)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Holds no resources, so disposal has nothing to release.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
