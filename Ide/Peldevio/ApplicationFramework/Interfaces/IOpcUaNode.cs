using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract OpcUaNode implements; the members its callers use.
    /// </summary>
    public interface IOpcUaNode
    {
        IList<IOpcUaNode> Children { get; }
        IOpcUaParentDescriptor ParentDescriptor { get; set; }
        IOpcUaNode BaseType { get; set; }
        NodeRepresentation NodeRepresentation { get; set; }
        IOpcUaNodeInfo NodeInfo { get; set; }
        bool IsSupportedPrimitiveType { get; }
        bool IsArray { get; }
        bool IsLeaf { get; }
        string Name { get; }
        IEnumerable<IOpcUaNode> AllProperties { get; }
        bool IsFullyDescribedByBase { get; }
        IOpcUaParentDescriptor Descriptor { get; }
        uint ErrorCode { get; set; }
        bool HasRef { get; set; }
        bool IsFile { get; set; }
    }
}
