/*
 * Carries the browse, naming, namespace, identifier, type and access details gathered for one OPC
 * UA node, through IOpcUaNodeInfo and IOpcUaNodeBrowseInfo. The properties are plain setters with
 * no validation, so each value is whatever the caller assigned. ToString packs the main values
 * into an argument array for string.Format.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public class OpcUaNodeInfo : IOpcUaNodeInfo, IOpcUaNodeBrowseInfo
    {
        private string browseName;
        private ushort browseNameNamespaceIndex;
        private string displayName;
        private string namespaceUri;
        private string idType;
        /// <summary>
        /// Kept as object so any identifier kind fits; IdType is stored beside it as text.
        /// </summary>
        private object identifier;
        private ushort namespaceIndex;
        private uint serverIndex;
        private Type type;
        private AccessLevel userAccessLevel;
        private int valueRank;
        private string namespacePrefix;

        public string BrowseName { get { return browseName; } set { browseName = value; } }

        public ushort BrowseNameNamespaceIndex { get { return browseNameNamespaceIndex; } set { browseNameNamespaceIndex = value; } }

        public string DisplayName { get { return displayName; } set { displayName = value; } }

        public string NamespaceUri { get { return namespaceUri; } set { namespaceUri = value; } }

        public string IdType { get { return idType; } set { idType = value; } }

        public object Identifier { get { return identifier; } set { identifier = value; } }

        public ushort NamespaceIndex { get { return namespaceIndex; } set { namespaceIndex = value; } }

        public uint ServerIndex { get { return serverIndex; } set { serverIndex = value; } }

        public Type Type { get { return type; } set { type = value; } }

        /// <summary>
        /// Two access representations live side by side, this framework AccessLevel and
        /// UaAccessLevel from the Opc.Ua library, and nothing here keeps them in step.
        /// </summary>
        public AccessLevel UserAccessLevel { get { return userAccessLevel; } set { userAccessLevel = value; } }

        public int ValueRank { get { return valueRank; } set { valueRank = value; } }

        public string NamespacePrefix { get { return namespacePrefix; } set { namespacePrefix = value; } }

        public object ArrayDimensions { get; set; }

        /// <summary>
        /// Null means the value was never set, which is distinct from false.
        /// </summary>
        public bool? HasHistoryRead { get; set; }

        public bool? UserWriteValue { get; set; }

        public string OpenType { get; set; }

        public string UaDataTypeId { get; set; }

        public string UaDataType { get; set; }

        public string UaArrayDimensions { get; set; }

        public Opc.Ua.AccessLevels UaAccessLevel { get; set; }

        public override string ToString()
        {
            string f = "";
            // The array order fixes the placeholder numbers: {0} is a line break, {1} BrowseName,
            // {2} DisplayName, {3} Identifier, and so on up to {11} ValueRank; only placeholders
            // present in f reach the output.
            object[] r = new object[12];
            r[0] = Environment.NewLine;
            r[1] = BrowseName;
            r[2] = DisplayName;
            r[3] = Identifier;
            r[4] = IdType;
            r[5] = NamespaceUri;
            r[6] = NamespaceIndex;
            r[7] = ServerIndex;
            r[8] = Type;
            r[9] = BrowseNameNamespaceIndex;
            r[10] = UserAccessLevel;
            r[11] = ValueRank;
            return string.Format(f, r);
        }
    }
}
