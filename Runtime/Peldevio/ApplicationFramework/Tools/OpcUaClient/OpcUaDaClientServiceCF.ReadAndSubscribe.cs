using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using Opc.Ua;
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using Peldevio.ApplicationFramework.Tools.SupportUtilities;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, Core.Api.Lifecycle.IStoppable
    {
        #region Public methods

        public async Task<bool> UnSubscribeAllAsync(uint clientConnectionId)
        {
            return await OpcUnSubscribeAllAsync(clientConnectionId) == (int)HResults.S_OK;
        }

        public async Task<(bool, int[], int)> OpcCreateDataAccessAddressSpaceAsync(uint clientConnectionId, OpcUaAddressDescriptor[] addresses)
        {            
            uint count = Convert.ToUInt32(addresses.Length);

            (int hr, int[] itemHandles) replaceAllDataItemsResult = await m_UaClientSdkWrapper.ReplaceAllDataItemsAsync(clientConnectionId, addresses, count).ConfigureAwait(false);                        
            if (replaceAllDataItemsResult.hr != (int)HResults.S_OK)
            {
                Log.Error("m_UaClientSdkWrapper.OpcUaCreateDataAccessAddressSpace failed, result code: ");
                return (false, replaceAllDataItemsResult.itemHandles, replaceAllDataItemsResult.hr);
            }
            
            return (true, replaceAllDataItemsResult.itemHandles, replaceAllDataItemsResult.hr);
        }

        /// <summary>
        /// Reads current from the <see cref="OpcUaAddressDescriptor"/>s specified by the given address space handles.
        /// </summary>
        /// <param name="clientConnectionId"></param>
        /// <param name="cookies">Address space handles specifiing to which <see cref="OpcUaAddressDescriptor"/>s the values are written.</param>        
        /// <returns>
        /// result: The OPC write result code.
        /// errors: Per data item result codes.
        /// readVariants: The read values.
        /// </returns>
        public async Task<(bool result, object[] readVariants, bool[] errors)> OpcUaReadAsync(uint clientConnectionId, int[] cookies)
        {
            var count = Convert.ToUInt32(cookies.Length);

            var errors = new bool[count];
            int[] errorsOpc = new int[count];

            bool result = false;
            var readVariantsOpc = new Opc.Ua.Variant[count];

            var hr = await OpcReadAsync(clientConnectionId, cookies, count, readVariantsOpc, errorsOpc);            
                        
            object[] readVariants;
            if (hr == (int)HResults.S_OK)
            {
                result = true;
                // convert errors
                for (int i = 0; i < (int)count; i++)
                {
                    errors[i] = (errorsOpc[i] == (int)HResults.S_OK);
                }
                readVariants = ConvertOpcuaVariantsToObjects(readVariantsOpc);
            }
            else
            {
                readVariants = new object[count];
            }

            return (result, readVariants, errors);
        }

        /// <summary>
        /// Subscribes data change notifications.
        /// </summary>
        /// <param name="clientConnectionId"></param>
        /// <param name="count">Specifies how many of the elements of the input arrays (i.e. <see cref="cookies"/>, <see cref="publishingIntervals"/>, <see cref="samplingIntervals"/> and <see cref="queueSizes"/>) should be used.</param>
        /// <param name="cookies">Address space handles specifiing to which <see cref="OpcUaAddressDescriptor"/>s data change notifications shall be subscribed.</param>
        /// <param name="publishingIntervals">"Requested publishing interval" parameter of OPC spec (setting for OPC subscription). Element of input array, ignored if a value null is passed for the parameter.</param>
        /// <param name="samplingIntervals">"Reqeusted sampling interval" parameter of OPC spec (setting for OPC subscription).Element of input array, ignored if a value null is passed for the parameter.</param>
        /// <param name="queueSizes">"Requested buffer size" parameter of OPC spec (setting for OPC subscription).</param>
        /// <returns>result: If "false" is returned no request that would change subscription states has been sent.
        /// errors: Error codes of data item results.
        /// hr: Overall result.
        /// </returns>
        public async Task<(bool result, int hr, bool[] errors)> OpcSubscribeAsync(uint clientConnectionId, [In] int[] cookies /* required, last arguments in list */, double[] publishingIntervals,
            double[] samplingIntervals, uint[] queueSizes, uint count)
        {
            var subscribeResults = new int[count];

            bool result;
            int hr;

            bool[] errors = new bool[count];

            if (!IsServerConnected(clientConnectionId))
            {
                result = false;
                hr = unchecked((int)0x80004005);

                return (result, hr, errors);
            }

            if (count == 0)
            {
                result = true;
                return (result, 0, errors);
            }                                    
            
            hr = await OpcSubscribeAsync(clientConnectionId, cookies, publishingIntervals, samplingIntervals, queueSizes, count, subscribeResults);
            
            if (hr != (int)HResults.S_OK)
            {
                result = false;
                return (result, hr, errors);
            }

            // convert errors
            for (int i = 0; i < (int)count; i++)
            {
                errors[i] = (subscribeResults[i] == (int)HResults.S_OK);
            }

            result = true;
            return (result, hr, errors);
        }
        #endregion

        #region IStoppable interface methods

        public async Task StopAsync()
        {
            await DisposeAsync().ConfigureAwait(false);
        }

        #endregion
    }
}
