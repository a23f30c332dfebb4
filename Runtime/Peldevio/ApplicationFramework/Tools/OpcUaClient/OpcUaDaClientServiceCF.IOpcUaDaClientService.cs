/*
 * Implements IOpcUaDaClientService explicitly, so calls made through the interface are forwarded
 * to the class's own members for disconnecting, connection state, data-type lookup, writes and
 * subscriptions. The m_disposed flag declared here is set by Dispose and StopAsync.
 */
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


        bool IOpcUaDaClientService.GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[] dataTypes)
        {
            // The result is received into a local and then copied to dataTypes, so dataTypes is
            // null whenever the lookup fails.
            var success = GetBeDataTypes(clientConnectionId, cookies, out var types);
            dataTypes = types;
            return success;
        }

        async Task<(bool Success, bool[] ItemSuccess)> IOpcUaDaClientService.WriteAsync(
            uint clientConnectionId,
            int[] cookies,
            object[] writeValues)
        {
            return await OpcUaWriteValuesArrayAsync(clientConnectionId, cookies, writeValues);
        }

        Task<(bool Success, int Error, bool[])> IOpcUaDaClientService.SubscribeAsync(
        uint clientConnectionId,
        int[] cookies,
        double[] publishingIntervals,
        double[] samplingIntervals,
        uint[] queueSizes,
        uint count)
        {
            // The class method's task is returned directly, with no async wrapper of its own.
            return SubscribeAsync(clientConnectionId, cookies, publishingIntervals, samplingIntervals, queueSizes, count);
        }
    }
}
