// Stand-in for the OPC UA stack (Opc.Ua): the nodes a session's node cache holds.
using System.Collections.Generic;

namespace Opc.Ua
{
    public class Node
    {
        public NodeId NodeId { get; set; }

        public StatusCode StatusCode { get; set; }

        public IList<ReferenceNode> References { get; } = new List<ReferenceNode>();
    }

    /// <summary>A reference of a node in the node cache.</summary>
    public class ReferenceNode
    {
        public NodeId ReferenceTypeId { get; set; }

        public bool IsInverse { get; set; }

        public ExpandedNodeId TargetId { get; set; }
    }

    public class TypeNode : Node
    {
    }

    public class VariableTypeNode : TypeNode
    {
        public NodeId DataType { get; set; }
    }

    public class UaDataTypeNode : TypeNode
    {
        public BuiltInType BuiltInType { get; set; }
    }
}
