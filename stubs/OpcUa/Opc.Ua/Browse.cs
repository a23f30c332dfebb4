// Stand-in for the OPC UA stack (Opc.Ua): the browse service's types, with the node and reference ids of the specification.
using System.Collections.Generic;

namespace Opc.Ua
{
    public enum NodeClass
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }

    public enum BrowseDirection
    {
        Forward = 0,
        Inverse = 1,
        Both = 2
    }

    public enum BrowseResultMask
    {
        None = 0,
        ReferenceTypeId = 1,
        IsForward = 2,
        NodeClass = 4,
        BrowseName = 8,
        DisplayName = 16,
        TypeDefinition = 32,
        All = 63
    }

    /// <summary>A node id that may name the server it lives on by namespace URI.</summary>
    public class ExpandedNodeId
    {
        public ExpandedNodeId(NodeId innerNodeId, string namespaceUri = null)
        {
            InnerNodeId = innerNodeId;
            NamespaceUri = namespaceUri;
        }

        public NodeId InnerNodeId { get; }

        public string NamespaceUri { get; }

        public object Identifier => InnerNodeId == null ? null : InnerNodeId.Identifier;

        public ushort NamespaceIndex => InnerNodeId == null ? (ushort)0 : InnerNodeId.NamespaceIndex;

        public IdType IdType => InnerNodeId == null ? IdType.Numeric : InnerNodeId.IdType;

        /// <summary>The index of the server the node lives on in the server table; 0 is the server browsed.</summary>
        public uint ServerIndex { get; set; }

        /// <summary>The node id on the server browsed; an id on another server or given by namespace URI has none (null).</summary>
        public static implicit operator NodeId(ExpandedNodeId nodeId)
        {
            if (nodeId is null || nodeId.ServerIndex != 0 || nodeId.NamespaceUri != null)
            {
                return null;
            }

            return nodeId.InnerNodeId;
        }

        /// <summary>Equal when the expanded id names the given node of the server browsed.</summary>
        public static bool operator ==(ExpandedNodeId a, NodeId b)
        {
            if (a is null)
            {
                return b is null;
            }

            return b is not null && a.ServerIndex == 0 && a.NamespaceUri == null && a.InnerNodeId == b;
        }

        public static bool operator !=(ExpandedNodeId a, NodeId b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj is ExpandedNodeId other)
            {
                return ServerIndex == other.ServerIndex && NamespaceUri == other.NamespaceUri && InnerNodeId == other.InnerNodeId;
            }

            return obj is NodeId nodeId && this == nodeId;
        }

        public override int GetHashCode()
        {
            return InnerNodeId == null ? 0 : InnerNodeId.GetHashCode();
        }

        public static implicit operator ExpandedNodeId(NodeId nodeId) => new ExpandedNodeId(nodeId);

        public override string ToString() => InnerNodeId == null ? string.Empty : InnerNodeId.ToString();
    }

    public class LocalizedText
    {
        public LocalizedText(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public override string ToString() => Text;
    }

    public class ReferenceDescription
    {
        public NodeId ReferenceTypeId { get; set; }
        public bool IsForward { get; set; }
        public ExpandedNodeId NodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public NodeClass NodeClass { get; set; }
        public ExpandedNodeId TypeDefinition { get; set; }
    }

    public class ReferenceDescriptionCollection : List<ReferenceDescription>
    {
        public ReferenceDescriptionCollection()
        {
        }

        public ReferenceDescriptionCollection(IEnumerable<ReferenceDescription> collection) : base(collection)
        {
        }
    }

    public class BrowseDescription
    {
        public NodeId NodeId { get; set; }
        public BrowseDirection BrowseDirection { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IncludeSubtypes { get; set; }
        public uint NodeClassMask { get; set; }
        public uint ResultMask { get; set; }
    }

    public class BrowseDescriptionCollection : List<BrowseDescription>
    {
        public BrowseDescriptionCollection()
        {
        }

        public BrowseDescriptionCollection(int capacity) : base(capacity)
        {
        }

        public BrowseDescriptionCollection(IEnumerable<BrowseDescription> collection) : base(collection)
        {
        }
    }

    public class BrowseResult
    {
        public StatusCode StatusCode { get; set; }
        public byte[] ContinuationPoint { get; set; }
        public ReferenceDescriptionCollection References { get; set; } = new ReferenceDescriptionCollection();
    }

    public class BrowseResultCollection : List<BrowseResult>
    {
    }

    public class ByteStringCollection : List<byte[]>
    {
    }

    public class ViewDescription
    {
    }

    public class BrowseResponse
    {
        public BrowseResultCollection Results { get; set; } = new BrowseResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    public class BrowseNextResponse
    {
        public BrowseResultCollection Results { get; set; } = new BrowseResultCollection();
        public DiagnosticInfoCollection DiagnosticInfos { get; set; } = new DiagnosticInfoCollection();
    }

    /// <summary>The limits a server sets on one call.</summary>
    public class OperationLimits
    {
        public uint MaxNodesPerBrowse { get; set; }
    }

    public static class ReferenceTypeIds
    {
        public static readonly NodeId HierarchicalReferences = new NodeId(33u);
        public static readonly NodeId Organizes = new NodeId(35u);
        public static readonly NodeId HasTypeDefinition = new NodeId(40u);
        public static readonly NodeId HasSubtype = new NodeId(45u);
        public static readonly NodeId HasProperty = new NodeId(46u);
        public static readonly NodeId HasComponent = new NodeId(47u);
    }

    /// <summary>The reference types by the name the tag import's older browse uses.</summary>
    public static class ReferenceTypes
    {
        public static readonly NodeId References = new NodeId(31u);
        public static readonly NodeId Organizes = ReferenceTypeIds.Organizes;
    }

    public static class ObjectIds
    {
        public static readonly NodeId ObjectsFolder = new NodeId(85u);
    }

    /// <summary>The numbers of the well-known objects.</summary>
    public static class Objects
    {
        public const uint ObjectsFolder = 85;
    }

    public static class ObjectTypeIds
    {
        public static readonly NodeId FileType = new NodeId(11575u);
    }

    public static class VariableTypeIds
    {
        public static readonly NodeId PropertyType = new NodeId(68u);
    }
}
