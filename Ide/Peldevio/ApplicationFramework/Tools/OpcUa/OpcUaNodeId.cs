/*
 * Holds an OPC UA node address as a namespace prefix, an identifier of type T and a browse name,
 * and builds address strings from them for IAddressDescriptor. Subclasses supply the type name
 * that sits between prefix and identifier.
 */
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public abstract class OpcUaNodeId<T> : IOpcUaNodeId<T>, IAddressDescriptor
    {
        private string nameSpacePrefix;
        private T identifier;
        private string browseName;

        protected abstract string GetTypeName();

        public string NameSpacePrefix { get { return nameSpacePrefix; } set { nameSpacePrefix = value; } }

        public T Identifier { get { return identifier; } set { identifier = value; } }

        public string BrowseName { get { return browseName; } set { browseName = value; } }

        protected OpcUaNodeId(string nameSpacePrefix, T identifier, string browseName)
        {
            NameSpacePrefix = nameSpacePrefix;
            Identifier = identifier;
            BrowseName = browseName;
        }

        /// <summary>
        /// Joins prefix, separator, type name, separator and identifier: prefix "ns=2", separator
        /// ';', type "s" and identifier "Pump" give "ns=2;s;Pump". string.Concat turns null parts
        /// into empty text.
        /// </summary>
        private string GetAddress(char separator)
        {
            object[] parts = new object[6];
            parts[0] = "";
            parts[1] = NameSpacePrefix;
            parts[2] = separator;
            parts[3] = GetTypeName();
            parts[4] = separator;
            parts[5] = Identifier;
            return string.Concat(parts);
        }

        string IAddressDescriptor.GetIxControlAddress(char separator) { return GetAddress(separator); }

        string IAddressDescriptor.DisplayAddress { get { return BrowseName; } }

        T IOpcUaNodeId<T>.Identifier { get { return Identifier; } }

        /// <summary>
        /// Same layout as the control address, but joined with the null character as separator.
        /// </summary>
        string IAddressDescriptor.UniqueIdentifier { get { return GetAddress('\0'); } }
    }
}
