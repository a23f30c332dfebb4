using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract OpcUaNodeBrowseInfo and OpcUaNodeInfo implement; the members its callers use.
    /// </summary>
    public interface IOpcUaNodeBrowseInfo
    {
        object Identifier { get; }
        string DisplayName { get; set; }
        string BrowseName { get; set; }
        ushort NamespaceIndex { get; set; }
        string NamespacePrefix { get; set; }
        string IdType { get; }
        ushort BrowseNameNamespaceIndex { get; set; }
        string NamespaceUri { get; set; }
        uint ServerIndex { get; set; }
        Type Type { get; set; }
        AccessLevel UserAccessLevel { get; set; }
        int ValueRank { get; set; }
    }
}
