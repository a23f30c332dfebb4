using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The full description of an OPC UA node (OpcUaNodeInfo implements it).
    /// </summary>
    public interface IOpcUaNodeInfo
    {
        string BrowseName { get; set; }
        ushort BrowseNameNamespaceIndex { get; set; }
        string DisplayName { get; set; }
        string NamespaceUri { get; set; }
        string IdType { get; set; }
        object Identifier { get; set; }
        ushort NamespaceIndex { get; set; }
        uint ServerIndex { get; set; }
        Type Type { get; set; }
        AccessLevel UserAccessLevel { get; set; }
        int ValueRank { get; set; }
        string NamespacePrefix { get; set; }
        object ArrayDimensions { get; set; }
        bool? HasHistoryRead { get; set; }
        bool? UserWriteValue { get; set; }
        string OpenType { get; set; }
        string UaDataTypeId { get; set; }
        string UaDataType { get; set; }
        string UaArrayDimensions { get; set; }
        Opc.Ua.AccessLevels UaAccessLevel { get; set; }
    }
}
