using System;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// The attributes <see cref="OpcUaWrapper.ReadAttributes"/> read for one node, by attribute id.
    /// </summary>
    public class OpcUADataValue
    {
        private readonly DataValueCollection values;

        public OpcUADataValue(DataValueCollection values)
        {
            this.values = values;
        }

        /// <summary>The first bad status of the read attributes, else Good.</summary>
        public StatusCode StatusCode
        {
            get
            {
                foreach (var value in values)
                {
                    if (StatusCode.IsBad(value.StatusCode))
                    {
                        return value.StatusCode;
                    }
                }

                return new StatusCode(StatusCodes.Good);
            }
        }

        /// <summary>The value read for the attribute; an empty value for an attribute not read.</summary>
        public DataValue GetDataValueIndex(uint attributeId)
        {
            var index = Array.IndexOf(OpcUaWrapper.AttributesToRead, attributeId);
            return index >= 0 && index < values.Count ? values[index] : new DataValue();
        }
    }
}
