namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What a browse of an OPC UA server tells of a node (OpcUaNodeBrowseInfo and OpcUaNodeInfo implement it).
    /// </summary>
    public interface IOpcUaNodeBrowseInfo
    {
        object Identifier { get; }
        string DisplayName { get; }
        string BrowseName { get; }
        ushort NamespaceIndex { get; }
        string NamespacePrefix { get; set; }
        string IdType { get; }
    }
}
