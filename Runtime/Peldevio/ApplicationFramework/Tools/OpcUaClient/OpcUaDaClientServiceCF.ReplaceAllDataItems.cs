/*
 * Registers a set of OPC UA addresses as the client's items and reads each one once to fill in its
 * first value and timestamp. AddOpcItems only forwards to PrimaryDataServiceOPCUA_AddItems. That
 * method turns each address into node, attribute and index-range parameters and stores the item in
 * m_activeSubscriptions under its position. It also records that position in m_subscriptionItems,
 * so the cookie of address i is i. The read requests are built in the same order as in
 * GetBeDataTypes, so results line up by position.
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
    internal partial class OpcUaDaClientServiceCF
    {
        private async Task<bool> AddOpcItems(
            uint clientConnectionId,
            OpcUaAddressDescriptor[] addresses)
        {
            var success = await this.PrimaryDataServiceOPCUA_AddItems(clientConnectionId, addresses);
            return success;
        }

        private async Task<bool> PrimaryDataServiceOPCUA_AddItems(uint clientConnectionId, OpcUaAddressDescriptor[] addresses)
        {
            // The array is resized to the new address count, so a call with three addresses leaves
            // entries 0 to 2.
            Array.Resize(ref m_subscriptionItems, addresses.Length);

            ReadValueIdCollection readValues = new ReadValueIdCollection();
            OpcUaClientMessageData[] opcDaClientItems = new OpcUaClientMessageData[addresses.Length];
            //OPCUA does this twice make calls in the same order
            //make sure these changes are reflected in GetBeDataType(OPCUA) below
            for (int i = 0; i < addresses.Length; i++)
            {
                string attributeId;
                NodeId nodeId;
                string indexRange;
                if (!OpcUaDaClientServiceUtilities.CreateOpcUaParameters(
                        addresses[i],
                        out attributeId,
                        out nodeId,
                        out indexRange))
                {
                    // An address that cannot be parsed throws before any read, after the earlier
                    // addresses have already been stored, and the exception leaves the method as a
                    // faulted task.
                    throw new ArgumentException("Invalid Opc address format");
                }

                var item = new OpcUaClientMessageData
                {
                    AttributeId = OpcUaDaClientServiceUtilities.GetOpcUaAttributeIds(addresses[i].AttributeId),
                    ClientItem =
                        new NodeId(
                            nodeId),
                    ArrayIndex = indexRange
                };

                // The read request gets its own NodeId, built from the same parsed id as the
                // item's ClientItem.
                var readValueId = new ReadValueId
                {
                    NodeId =
                            new NodeId(
                                nodeId),
                    AttributeId = OpcUaDaClientServiceUtilities.GetOpcUaAttributeIds(addresses[i].AttributeId),
                    IndexRange = indexRange
                };
                readValues.Add(readValueId);
                opcDaClientItems[i] = item;
                this.m_activeSubscriptions[i] = item;
                this.m_subscriptionItems[i] = i;
            }

            var errs = new bool[readValues.Count];
            DataValueCollection datavalues;
            try
            {
                datavalues = this.Opc.OpcUaRead(clientConnectionId, readValues);
                for (int i = 0; i < datavalues.Count; i++)
                {
                    // A bad status flags the position in errs and leaves that item without a value
                    // or timestamp, and the method still returns true.
                    if (!StatusCode.IsGood(datavalues[i].StatusCode))
                    {
                        errs[i] = true;
                        continue;
                    }

                    OpcUaClientMessageData.DataTimestampStructure opcUaDateData =
                MyOpcUaConverter.CalculateDateTime(datavalues[i].ServerTimestamp.Date.ToUniversalTime(), datavalues[i].ServerTimestamp);
                    opcDaClientItems[i].OPCTimeStamp = opcUaDateData;

                    //changes an object to the type of data the return object should be
                    if (datavalues[i].Value == null && datavalues[i].SourceTimestamp.ToString() == "[DateTime.MinValue]" &&
                        datavalues[i].ServerTimestamp.ToString() == "[DateTime.MinValue]" && datavalues[i].WrappedValue.ToString() == "Variant_Null")
                    {
                        // A read that returns no value, both timestamps at DateTime.MinValue and a
                        // null variant is stored as false instead of being converted.
                        opcDaClientItems[i].Value = false;
                    }
                    else
                    {
                        opcDaClientItems[i].Value =
                            OpcUaDaClientServiceUtilities.ConvertObjectToBeDataType(datavalues[i].Value);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are told apart only by the exception message. A message mentioning
                // BadOutOfRange is logged as an array address used for a single value, and any
                // other is logged with its text; both return false.
                if (e.Message.Contains("BadOutOfRange"))
                {
                    Log.Error("Failed to add Opc items to subscription. Out of Range Array passed as Single Value");
                    return false;
                }

                Log.Error(
                    "Failed to add Opc items to subscription" + ", " + e.Message);
                return false;
            }

            return true;
        }
    }
}
