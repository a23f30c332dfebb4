using System;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Opc.Ua;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    /// <summary>
    /// OPC UA Data Access Client Service.
    /// </summary>
    internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService
    {
        private bool m_disposed;

        async Task<bool> IOpcUaDaClientService.DisconnectAsync(uint clientConnectionId)
        {
            return await this.DisConnectAsync(clientConnectionId);
        }

        bool IOpcUaDaClientService.IsServerConnected(uint clientConnectionId)
        {
            return this.IsServerConnected(clientConnectionId);
        }

        /// <summary>
        /// The cookies returned are the shared item array as a whole, not per connection; it is
        /// null-guarded and reports length zero when absent.
        /// </summary>
        async Task<(bool success, int[] cookies, int length)> IOpcUaDaClientService.ReplaceAllDataItemsAsync(
            uint clientConnectionId,
            OpcUaAddressDescriptor[] addresses)
        {
            var success = await this.AddOpcItems(clientConnectionId, addresses);
            return (success, m_subscriptionItems?.ToArray(), m_subscriptionItems?.Length ?? 0);
        }


        /// <summary>
        /// On failure the data types are null, so callers must check the result before reading
        /// them.
        /// </summary>
        bool IOpcUaDaClientService.GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[] dataTypes)
        {
            var success = GetBeDataTypes(clientConnectionId, cookies, out var types);
            dataTypes = types;
            return success;
        }

        async Task<(bool success, object[] values, bool[] errors)> IOpcUaDaClientService.ReadAsync(
            uint clientConnectionId,
            int[] cookies)
        {
            return await ReadOpcDataAsync(clientConnectionId, cookies);
        }

        async Task<(bool success, bool[] errors)> IOpcUaDaClientService.WriteAsync(
            uint clientConnectionId,
            int[] cookies,
            object[] writeValues)
        {
            return await WriteOpcDataAsync(clientConnectionId, cookies, writeValues);
        }

        /// <summary>
        /// Forwards the task directly without awaiting, so exceptions surface from the returned
        /// task rather than here.
        /// </summary>
        Task<(bool success, int length, bool[] result)> IOpcUaDaClientService.SubscribeAsync(
        uint clientConnectionId,
        int[] cookies,
        double[] publishingIntervals,
        double[] samplingIntervals,
        uint[] queueSizes,
        uint count)
        {
            return SubscribeAsync(clientConnectionId, cookies, publishingIntervals, samplingIntervals, queueSizes, count);
        }

        async Task<bool> IOpcUaDaClientService.UnSubscribeAllAsync(uint clientConnectionId)
        {
            return await OpcUnSubscribeAsync(clientConnectionId);
        }

        async Task<bool> IOpcUaDaClientService.UnSubscribeAsync(
            uint clientConnectionId,
            int[] cookies,
            uint count)
        {
            return await OpcUnSubscribeAsync(clientConnectionId, cookies, count);
        }
    }
}
