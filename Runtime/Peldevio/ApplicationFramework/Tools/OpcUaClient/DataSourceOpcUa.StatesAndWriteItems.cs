/*
 * Writes values to data items through the client connection, with a pre-pass when hasOfflineItems
 * is set. SplitOnlineOffline divides the request, one part goes to ReadItemQualities, and the rest
 * is converted, marked BAD and recorded before DaClient.WriteAsync is awaited. The write timer is
 * rescheduled only when the overall flag and every per-item flag succeed.
 */
using Peldevio.ApplicationFramework.Common;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    public partial class DataSourceOpcUa : DataSourceOpcBase, IDataSourceOpcUa
    {
        /// <summary>
        /// Values are numbered explicitly, so casting to or from int gives these exact codes.
        /// </summary>
        private enum ConnectionState
        {
            Idle = 0,
            Pending = 1,
            Completed = 2,
            Failed = 3,
            Inactive = 4,
            Active = 5,
            InBatch = 6,
            Initialized = 7,
            BusyEmpty = 8,
            BusyContainsItemsError = 9,
            NoWriteWrite = 10,
            WriteThenRead = 11,
            WriteReverseOnRead = 12
        }

        private enum ConnectResult2
        {
            Disconnected = 0,
            Connecting = 1,
            Connected = 2,
            NotStarted = 3,
            Pending = 4,
            Success = 5,
            Failed = 6,
            OK = 7,
            ConnectionFailed = 8,
            ProcessFailed = 9,
            ConnectCalledSuccess = 10,
            ConnectAlreadyConnecting = 11,
            ConnectSuccess = 12,
            ConnectFailed = 13,
            ConnectionStopped = 14
        }

        /// <summary>
        /// dialToRead and items are parallel arrays: items[i] is the value for the
        /// DataItemsDictionary entry keyed by dialToRead[i].
        /// </summary>
        protected virtual async Task<bool> WriteItemsAsync(int[] dialToRead, object[] items)
        {
            if (this.hasOfflineItems)
            {
                this.SplitOnlineOffline(dialToRead, items, out int[] indexesToRead, out object[] itemsToWrite, out int[] dialsToWrite, out object[] itemsValues);
                bool result = this.ReadItemQualities(indexesToRead, itemsToWrite);
                // If the split leaves nothing to write, the ReadItemQualities result is returned
                // and no write is sent.
                if (dialsToWrite.Length == 0)
                {
                    return result;
                }
                // From here on only the split-off dials and values are converted and written.
                dialToRead = dialsToWrite;
                items = itemsValues;
            }
            this.ConvertValuesToDataType(dialToRead, items);
            for (int i = 0; i < dialToRead.Length; i++)
            {
                // Quality is set to BAD before the write, and this method does not set it back.
                this.DataItemsDictionary[dialToRead[i]].Quality = DataQuality.BAD;
                this.AddItemValue(dialToRead[i], items[i]);
            }
            var writeResult = await this.DaClient.WriteAsync(this.clientConnectionId, dialToRead, items);
            bool success = writeResult.Item1;
            bool[] itemSuccess = writeResult.Item2;
            if (!success)
            {
                return false;
            }
            // itemSuccess is indexed up to items.Length, so the client must return at least one
            // flag per written value.
            for (int i = 0; i < items.Length; i++)
            {
                if (itemSuccess[i] != true)
                {
                    return false;
                }
            }
            this.RescheduleWriteTimer();
            return true;
        }
    }
}
