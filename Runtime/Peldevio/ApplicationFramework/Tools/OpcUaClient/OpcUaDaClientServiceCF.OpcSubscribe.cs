/*
 * CreateSubscriptionMonitorItemsAsync returns an already completed task holding empty
 * success-index and error-message arrays for any arguments. It makes no server call and reads or
 * changes no state.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF
    {
        [SuppressMessage("Naming", "CC0091:Use static method", Justification = "<Pending>")]
        [SuppressMessage("Naming", "CC0057:Unused parameters", Justification = "<Pending>")]
        private Task<(int[] successIndexes, string[] errorMessages)> CreateSubscriptionMonitorItemsAsync(
            uint clientConnectionId,
            List<int> cookieList,
            int[] cookies,
            double[] publishingIntervals,
            double[] samplingIntervals,
            uint[] queueSizes,
            uint count)
        {
            // Empty results mean that no index is reported as subscribed and no error message is
            // produced.
            return Task.FromResult((new int[] { }, new string[] { }));
        }
    }
}
