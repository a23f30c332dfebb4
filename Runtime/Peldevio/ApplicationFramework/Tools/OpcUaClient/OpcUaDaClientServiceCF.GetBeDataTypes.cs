/*
 * Reads the current value of each item named by a cookie and reports the data type of each value.
 * The cookies select stored item data in m_activeSubscriptions, and a ReadValueId is built for
 * each in the same order. Position i in the read results, the item array and the returned types
 * therefore all refer to cookies[i]. Each good result gets a timestamp and a converted value
 * written to its item. The runtime type of each item's value is then mapped to a BEDATATYPE.
 */
using System;
using Opc.Ua;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF
    {
        ///changes an object to the type of data the return object should be
        private bool GetBeDataTypes(uint clientConnectionId, int[] cookies, out BEDATATYPE[] dataTypes)
        {
            ReadValueIdCollection readValues = new ReadValueIdCollection();

            OpcUaClientMessageData[] opcDaClientItems;
            // The lock covers only the item lookups; the server read happens after it is released.
            lock (this.m_activeSubscriptions)
            {
                opcDaClientItems = new OpcUaClientMessageData[cookies.Length];

                //OPCUA does these calls twice in the same order
                //make sure these changes are reflected in AddOpcItems() above
                for (int i = 0; i < opcDaClientItems.Length; i++)
                {
                    int cookie = cookies[i];
                    OpcUaClientMessageData item = this.m_activeSubscriptions[cookie];
                    var readValueId = new ReadValueId
                    {
                        NodeId = item.ClientItem,
                        AttributeId = item.AttributeId,
                        IndexRange = item.ArrayIndex
                    };
                    readValues.Add(readValueId);

                    opcDaClientItems[i] = item;
                }
            }

            var errs = new bool[readValues.Count];
            DataValueCollection datavalues;
            try
            {
                datavalues = this.Opc.OpcUaRead(clientConnectionId, readValues);
                for (int i = 0; i < datavalues.Count; i++)
                {
                    // A bad status flags the position in errs and leaves that item's stored value
                    // unchanged.
                    if (!StatusCode.IsGood(datavalues[i].StatusCode))
                    {
                        errs[i] = true;
                        continue;
                    }

                    OpcUaClientMessageData.DataTimestampStructure opcUaDateData = MyOpcUaConverter.CalculateDateTime(datavalues[i].ServerTimestamp.Date.ToUniversalTime(), datavalues[i].ServerTimestamp);
                    opcDaClientItems[i].OPCTimeStamp = opcUaDateData;
                    opcDaClientItems[i].Value = OpcUaDaClientServiceUtilities.ConvertObjectToBeDataType(datavalues[i].Value);
                }
            }
            catch (Exception e)
            {
                Log.Error("Failed to add Opc items to subscription");
                Log.Error(e);
                // Any exception from the read or the conversions discards all types and reports
                // false.
                dataTypes = null;
                return false;
            }

            dataTypes = new BEDATATYPE[opcDaClientItems.Length];
            for (int count = 0; count < opcDaClientItems.Length; count++)
            {
                // The type comes from the converted value held by the item, not from a data type
                // reported by the server.
                dataTypes[count] = opcDaClientItems[count].Value.GetType().ConvertOpcUaToBeDataType();
            }

            return true;
        }
    }
}
