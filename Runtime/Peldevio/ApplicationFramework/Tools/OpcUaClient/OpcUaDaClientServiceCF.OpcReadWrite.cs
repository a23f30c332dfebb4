/*
 * Writes and reads item values on a server connection, with each item named by an integer cookie.
 * WriteOpcDataAsync turns cookies and values into a write collection and sends it in batches.
 * Within a batch, repeated targets are collapsed into one sent write, and each sent result is
 * spread back over every input position, giving one error flag per input. ReadOpcDataAsync copies
 * the item data for each cookie under the m_activeSubscriptions lock. It then reads all items in
 * one call and returns values and error flags in cookie order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF
    {
        private async Task<(bool success, bool[] errors)> WriteOpcDataAsync(
            uint clientConnectionId,
            int[] cookies,
            object[] writeValues)
        {
            WriteValueCollection writeValueCollection;
            try
            {
                // If building the collection throws, the result is false with an all-false flag
                // array, one entry per cookie.
                writeValueCollection = CreateSubscriptionWriteValueCollection(cookies, writeValues);
            }
            catch (Exception e)
            {
                Log.Error("Failed since", e);
                return (false, new bool[cookies.Length]);
            }

            // Each pass of the outer loop takes up to this many consecutive writes; for example,
            // 250000 writes go out as batches of 100000, 100000 and 50000.
            const int maxOpcWritesPerBatch = 100000;
            var errorList = new List<bool>();

            for (int i = 0; i < writeValueCollection.Count; i += maxOpcWritesPerBatch)
            {
                WriteValueCollection currentWrites = new WriteValueCollection();
                for (int c = 0; c < maxOpcWritesPerBatch; c++)
                {
                    if (c + i >= writeValueCollection.Count)
                    {
                        break;
                    }

                    currentWrites.Add(writeValueCollection[c + i]);
                }

                //find all unique values
                WriteValueCollection uniqueValues = new WriteValueCollection();
                List<WriteValueCollection> duplicateValuesList = new List<WriteValueCollection>();

                // Each value is compared with every value already seen in the batch, and each
                // match adds it to duplicateValuesList once more. Every value, duplicate or not,
                // is then appended to uniqueValues.
                foreach (WriteValue value in currentWrites)
                {
                    foreach (WriteValue uniqueValue in uniqueValues)
                    {
                        if (uniqueValue.NodeId.Equals(value.NodeId) && uniqueValue.AttributeId.Equals(
                                value.AttributeId) && uniqueValue.IndexRange == value.IndexRange)
                        {
                            WriteValueCollection duplicateValue = new WriteValueCollection { value };

                            duplicateValuesList.Add(duplicateValue);
                        }
                    }

                    uniqueValues.Add(value);
                }

                List<WriteValue> duplicateList = new List<WriteValue>();

                // batchWrites keeps the whole batch in input order from before duplicates are
                // removed, so results can be mapped back to every input position.
                WriteValueCollection batchWrites = new WriteValueCollection(currentWrites);

                // For example, a batch A, B, A2, where A2 targets the same node, attribute and
                // index range as A, sends one write for that target plus B, and the results come
                // back as errA, errB, errA.
                foreach (WriteValueCollection duplicateValues in duplicateValuesList)
                {
                    foreach (WriteValue value in duplicateValues)
                    {
                        //add value to a list
                        duplicateList.Add(value);
                        //remove that value from the writes holding all of the changes
                        currentWrites.Remove(value);
                    }
                }

                // Each nonzero status code becomes true, and every value of the batch takes the
                // result of the sent write with the same node, attribute and index range.
                var errors = Opc.OpcUaWriteCF(clientConnectionId, currentWrites, out var requestId);
                var sentErrors = new List<bool>();
                foreach (uint error in errors)
                {
                    // Any nonzero status code counts as a failure, including uncertain codes.
                    if (error != 0)
                        sentErrors.Add(true);
                    else
                        sentErrors.Add(false);
                }

                foreach (WriteValue value in batchWrites)
                {
                    // FindIndex finds the sent write for the same target, and its flag is added
                    // for this input position, so errorList grows by exactly the batch size.
                    errorList.Add(sentErrors[currentWrites.FindIndex(w => w.NodeId.Equals(value.NodeId) &&
                        w.AttributeId.Equals(value.AttributeId) && w.IndexRange == value.IndexRange)]);
                }
            }

            //make sure all arrays are the same length
            Array.Resize(ref cookies, errorList.Count);
            // Both arrays are sized to the number of results, which holds one entry per input
            // value, so results line up by position with the original input.
            Array.Resize(ref writeValues, errorList.Count);

            // data pairs each cookie with its value by position, and the result array below is
            // sized from it.
            OpcUaClientMessageData[] data = new OpcUaClientMessageData[cookies.Length];
            for (int i = 0; i < cookies.Length; i++)
            {
                //re-assembling all data missing duplicates based on errors from opc server
                data[i].Cookie = cookies[i];
                data[i].DataValue = writeValues[i];
            }

            // The flags are copied in order, so resultErrors[i] is the outcome for cookies[i].
            bool[] resultErrors = new bool[data.Length];
            int errorPosition = 0;
            foreach (OpcUaClientMessageData item in data)
            {
                resultErrors[errorPosition] = errorList[errorPosition];
                errorPosition++;
            }

            // Success is true once the writes have been sent, even if some items failed; item
            // failures show only in the flags.
            return (true, resultErrors);
        }

        public Task<(bool success, object[] values, bool[] errors)> ReadOpcDataAsync(
            uint clientConnectionId,
            int[] cookies)
        {
            var values = new object[cookies.Length];
            var errors = new bool[cookies.Length];
            bool success;
            OpcUaClientMessageData[] opcDaClientItems;
            // Item data for all cookies is gathered under the lock, and the server read runs after
            // the lock is released.
            lock (this.m_activeSubscriptions)
            {
                List<OpcUaClientMessageData> opcDaClientItemList = new List<OpcUaClientMessageData>();
                foreach (int cookie in cookies)
                {
                    opcDaClientItemList.Add(this.m_activeSubscriptions[cookie]);
                }

                opcDaClientItems = opcDaClientItemList.ToArray();
            }

            try
            {
                ReadValueIdCollection readValueIdCollection = new Opc.Ua.ReadValueIdCollection();
                foreach (OpcUaClientMessageData opcUaClientMessageData in opcDaClientItems)
                {
                    // Unlike the reads in GetBeDataTypes and PrimaryDataServiceOPCUA_AddItems,
                    // this request also carries the item's data encoding.
                    readValueIdCollection.Add(new ReadValueId()
                    {
                        AttributeId = opcUaClientMessageData.AttributeId,
                        DataEncoding = opcUaClientMessageData.DataEncoding,
                        NodeId = opcUaClientMessageData.ClientItem,
                        IndexRange = opcUaClientMessageData.ArrayIndex.ToString()
                    });
                }

                var dataValues = this.Opc.OpcUaRead(clientConnectionId, readValueIdCollection);
                // success stays true once the read call returns; item-level failures only set
                // flags in errors.
                success = true;

                for (int i = 0; i < dataValues.Length; i++)
                {
                    var dataValue = dataValues[i];
                    if (!StatusCode.IsGood(dataValue.StatusCode))
                    {
                        errors[i] = true;
                        // do no set value.  This needs to be the same type as defined in configuration.  Null is bad.
                        continue;
                    }

                    try
                    {
                        values[i] = dataValue.Value;
                        DateTime dateTime = new DateTime();
                        var time = dataValue.ServerTimestamp;
                        try
                        {
                            // A server timestamp equal to DateTime.MinValue or DateTime.MaxValue
                            // leaves dateTime at its default value. Otherwise only its date part
                            // is kept and converted to UTC, so a timestamp at 14:30 on some day
                            // becomes midnight of that day.
                            if (time.CompareTo(DateTime.MinValue) != 0 &&
                                time.CompareTo(DateTime.MaxValue) != 0)
                            {
                                dateTime = time.Date.ToUniversalTime();
                            }
                        }
                        catch (Exception)
                        {
                            //most likely the dataValue.ServerTimestamp didn't have a value.
                        }

                        OpcUaClientMessageData.DataTimestampStructure opcUaDateData =
                         MyOpcUaConverter.CalculateDateTime(dateTime, time);
                        opcDaClientItems[i].OPCTimeStamp = opcUaDateData;
                    }
                    catch (Exception e)
                    {
                        // A failure while handling one item is logged, and that item keeps a false
                        // error flag with its value already stored.
                        Log.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                // The outer try covers only building the request and the read call, so when it
                // fails all values stay null and all flags stay false.
                success = false;
            }

            // The work runs synchronously, and the task is already completed when it is returned.
            return Task.FromResult((success, values, errors));
        }
    }
}
