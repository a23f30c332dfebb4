/*
 * Supplies overridable default behaviour for the client's connection, data-item, read, write and
 * subscription operations, together with helpers that convert between OPC UA Variant values and
 * plain .NET objects. The default operations do no network work and return fixed results, mostly a
 * false success flag with zero-length arrays. Read results pass through
 * ConvertOpcuaVariantsToObjects, which calls ConvertToObject for each element. Values to be
 * written go the other way through ConvertToVariants.
 */
using System;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces.OpcUaClient.Dotnet;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;

namespace Peldevio.ApplicationFramework.Tools.OpcUaClient
{
    internal partial class OpcUaDaClientServiceCF : IOpcUaDaClientService, IDisposable, IStoppable
    {
        /// <summary>
        /// This default reports success (true) without touching any connection, unlike the read,
        /// write and subscription defaults, which report false.
        /// </summary>
        protected virtual async Task<bool> DisconnectAsync(uint clientConnectionId)
        {
            return true;
        }

        protected virtual int AddDataItem(string name)
        {
            // This default hands back cookie 0 for any name, so repeated calls cannot be told
            // apart by their cookie.
            int cookie = 0;
            return cookie;
        }

        protected virtual void RemoveDataItem(int cookie)
        {
        }

        protected virtual void RemoveAllDataItems()
        {
        }

        /// <SUMMARY>
        /// Reads the current values and qualities for a set of data items
        /// </SUMMARY>
        protected virtual async Task<(bool success, object[] value, bool[] qualities)> ReadAsync
           (uint clientConnectionId, int[] cookies)
        {
            // This default returns false with empty value and quality arrays, whose lengths do not
            // match cookies.Length, so callers must check success before indexing the results by
            // cookie position.
            bool success = false;
            object[] values = new object[0];
            bool[] qualities = new bool[0];

            return (success, values, qualities);
        }

        /// <SUMMARY>
        /// Writes the current values for a set of data items
        /// </SUMMARY>
        protected virtual async Task<(bool success, bool[] writeBacks)> WriteAsync
            (uint clientConnectionId, int[] cookies, object[] writeValues)
        {
            // This default returns false and an empty writeBacks array whatever the number of
            // cookies and values passed in.
            bool success = false;
            bool[] writeBacks = new bool[0];

            return (success, writeBacks);
        }

        /// <SUMMARY>
        /// Subsribe data items under asynchronous connection.
        /// </SUMMARY>
        protected virtual async Task<(bool success, int clientSubscriptionId, bool[] itemAdded)> SubscribeAsync(
            uint clientConnectionId,
            int[] cookies,
            double[] publishingIntervals,
            double[] samplingIntervals,
            uint[] queueSizes,
            uint count)
        {
            bool success = false;
            // This default returns -1 as the subscription id together with success false, and an
            // empty itemAdded array.
            int clientSubscriptionId = -1;
            bool[] itemAdded = new bool[0];

            return (success, clientSubscriptionId, itemAdded);
        }

        /// <SUMMARY>
        ///  Unsubscribe OPC UA subscription items.
        /// </SUMMARY>
        protected virtual async Task<bool> UnSubscribeAsync(uint clientConnectionId, int[] cookies, uint count)
        {
            // This default returns false for any connection, cookie set and count.
            bool success = false;

            return success;
        }

        /// <SUMMARY>
        /// Replaces all existing data items with the items specified in the input.
        /// Replaces data items of any OPC UA client connections with the items specified in the input
        /// </SUMMARY>
        /// <param name="clientConnectionId">The OPC UA client connection in which the data items will be replaced</param>
        /// <param name="addresses">The data items.</param>
        protected virtual async Task<(bool success, int[] cookies, int count)> ReplaceAllDataItemsAsync(uint clientConnectionId,
            OpcUaAddressDescriptor[] addresses)
        {
            // This default returns false with no cookies and a count of 0, leaving any existing
            // items as they are.
            bool success = false;
            int[] cookies = new int[0];
            int count = 0;

            return (success, cookies, count);
        }

        private async Task DisconnectAllOnShutDownAsync()
        {
        }

        private object ConvertToObject(Opc.Ua.Variant variant)
        {
            object retVal;
            // The Variant's built-in type decides whether its value can be handed to callers
            // unchanged.
            BuiltInType type = variant.TypeInfo.BuiltInType;
            switch (type)
            {
                case BuiltInType.Boolean:
                case BuiltInType.SByte:
                case BuiltInType.Byte:
                case BuiltInType.Int16:
                case BuiltInType.UInt16:
                case BuiltInType.Int32:
                case BuiltInType.UInt32:
                case BuiltInType.Int64:
                case BuiltInType.UInt64:
                case BuiltInType.Float:
                case BuiltInType.Double:
                case BuiltInType.DateTime:
                case BuiltInType.String:
                case BuiltInType.Integer:
                case BuiltInType.UInteger:
                    {
                        // These types come back as the .NET object the Variant already holds, for
                        // example an Int32 Variant holding 42 yields a boxed int 42.
                        retVal = variant.Value;
                        break;
                    }
                default:
                    {
                        // Any other type, such as a NodeId or ByteString, becomes a boxed int 0,
                        // which callers cannot tell apart from a real zero reading.
                        retVal = 0;
                        break;
                    }
            }
            return retVal;
        }

        private object[] ConvertOpcuaVariantsToObjects(Opc.Ua.Variant[] variants)
        {
            // The result is index-aligned with the input, so values[i] always belongs to
            // variants[i]. An empty input gives an empty result, and a null array throws here.
            object[] values = new object[variants.Length];
            for (int i = 0; i < variants.Length; i++)
            {
                try
                {
                    // A null Variant is mapped to 0 rather than to null, matching the fallback for
                    // unsupported types.
                    if (Opc.Ua.Variant.Null == variants[i])
                    {
                        values[i] = 0;
                    }
                    else
                    {
                        values[i] = ConvertToObject(variants[i]);
                    }
                }
                catch (Exception e)
                {
                    // The exception is caught per element, so one failing conversion yields 0 for
                    // that slot and logs the error while the remaining elements are still
                    // converted.
                    values[i] = 0;
                    Log.Error(String.Format("CLS_QUALITY_BAD in *ConvertOpcuaVariantsToObjects*:{0}", e.Message));
                }
            }
            return values;
        }

        private Opc.Ua.Variant[] ConvertToVariants(object[] values)
        {
            Opc.Ua.Variant[] variants = new Opc.Ua.Variant[values.Length];

            for (int i = 0; i < values.Length; i++)
            {
                // Each object is wrapped by the Variant constructor in the same order, so
                // variants[i] corresponds to values[i].
                variants[i] = new Opc.Ua.Variant(values[i]);
            }

            return variants;
        }
    }
}
