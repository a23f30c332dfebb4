/*
 * Static helpers for OPC UA node trees. They check a node's value type against the BEDATATYPE
 * converter, search and compare nodes by identifier, and build address descriptors or new node
 * objects from SDK NodeIds. Tree walks recurse depth-first through Children. Identifier matching
 * uses the IdType string plus the identifier's ToString text. CreateNodeId only succeeds for the
 * Numeric and String id types and throws for every other type.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public class OpcUaNodeUtility
    {
        public static bool IsOfSupportedPrimitiveType(IOpcUaNodeInfo nodeInfo)
        {
            if (nodeInfo == null) return false;

            return BEDATATYPEConverter.TryConvertFromType(nodeInfo.Type, out BEDATATYPE _);
        }
        public static bool IsOfUnsupportedPrimitiveType(IOpcUaNodeInfo nodeInfo)
        {
            // Unsupported means the converter rejects the type but it is still a value type. That
            // covers any primitive the converter lacks and the listed non-primitive structs. Any
            // other struct returns false.
            if (IsOfSupportedPrimitiveType(nodeInfo)) return false;
            var type = nodeInfo.Type;
            if (type == null) return false;
            if (type.IsValueType == false)
            {
                return false;
            }

            if (type.IsPrimitive == false)
            {
                var unconvertibleTypes = new Type[]
                {
                    typeof(System.String),
                    typeof(System.Decimal),
                    typeof(System.DateTime),
                    typeof(System.DateTimeOffset),
                    typeof(System.TimeSpan),
                    typeof(Guid),
                };

                return unconvertibleTypes.Contains(type);
            }

            return true;
        }
        
        public const string NumericIdType = "Numeric";
        public const string StringIdType = "String";
        
        public static IOpcUaNode FirstOrDefault(IOpcUaNode startNode, Func<IOpcUaNode, bool> predicate)
        {
            // Pre-order search that returns null when nothing matches. The query is lazy, so
            // FirstOrDefault stops at the first non-null result and later sibling subtrees are
            // never visited.
            if (predicate(startNode)) return startNode;
            return (from node in startNode.Children
                    select FirstOrDefault(node, predicate)
                    ).FirstOrDefault(x => x != null);

        }

        public static bool CompareNodeIdentifiers(IOpcUaNode node1, IOpcUaNode node2)
        {
            if ((node1.NodeInfo == null) || (node2.NodeInfo == null) ||
                (node2.NodeInfo.Identifier == null) || (node1.NodeInfo.Identifier == null))
            {
                return false;
            }

            // Only the id type and the identifier text are compared. Nodes from different
            // namespaces with the same type and text therefore count as equal.
            return node2.NodeInfo.IdType == node1.NodeInfo.IdType &&
                node2.NodeInfo.Identifier.ToString() == node1.NodeInfo.Identifier.ToString();
        }

        public static IAddressDescriptor CreateArtificialNodeId(IOpcUaNode node)
        {
            // The identifier text gets ".artificial" appended, and a string node id is always
            // produced. For example, numeric identifier 42 becomes string id "42.artificial". A
            // null identifier yields just ".artificial".
            return new OpcUaStringNodeID(node.NodeInfo.NamespacePrefix, node.NodeInfo.Identifier?.ToString() + ".artificial", node.NodeInfo.BrowseName);
        }

        public static IAddressDescriptor CreateNodeId(IOpcUaNode node)
        {
            if (IsIdentifierTypeSupported(node))
            {
                if (node.NodeInfo.IdType == NumericIdType)
                {
                    // The identifier text must parse as a uint. For example, "1001" gives
                    // Numeric(1001), while negative, too-large or non-digit text makes uint.Parse
                    // throw.
                    return new OpcUaNumericNodeID(node.NodeInfo.NamespacePrefix, new Numeric(uint.Parse(node.NodeInfo.Identifier.ToString())), node.NodeInfo.BrowseName);
                }
                else if (node.NodeInfo.IdType == StringIdType)
                {
                    return new OpcUaStringNodeID(node.NodeInfo.NamespacePrefix, node.NodeInfo.Identifier.ToString(), node.NodeInfo.BrowseName);
                }
            }
            // Reached for any IdType other than Numeric or String, including ones that
            // IsIdentifierTypeSupported lets through.
            string sMsg = TextsIde.NodeIdentifierTypeUnsupported.CurrentCultureFormat(node.Name, node.NodeInfo.Identifier, node.NodeInfo.IdType);
            throw new NotSupportedException(sMsg);
        }

        public static OpcUaNode CreateOpcUaNode(NodeId nodeId, string name, string browseName, out OpcUaNodeInfo nodeInfo, IOpcUaParentDescriptor parentDescriptor = null)
        {
            var node = new OpcUaNodeInfo()
            {
                Identifier = nodeId.Identifier,
                IdType = nodeId.IdType.ToString(),
                NamespaceIndex = nodeId.NamespaceIndex,
                DisplayName = name,
                BrowseName = browseName
            };
            var opcUaNode = new OpcUaNode()
            {
                ParentDescriptor = parentDescriptor,
                NodeInfo = node
            };
            // The same info object is attached to the node and handed out, so callers can set
            // further fields after the call.
            nodeInfo = node;
            return opcUaNode;
        }

        
        public static bool IsIdentifierTypeSupported(IOpcUaNode node)
        {
            if (node.NodeInfo == null) return false;
            // Deny list. Any other IdType string, including null, counts as supported.
            return !(node.NodeInfo.IdType == "ByteString" || node.NodeInfo.IdType == "Guid");
        }

        public static bool IsChildOfAnother(IOpcUaNode rootNode, IEnumerable<IOpcUaNode> nodes)
        {
            // Returns true if rootNode's identifier matches any node in the collection or in any
            // of their descendants, searched depth-first.
            foreach (var node in nodes)
            {
                if (CompareNodeIdentifiers(rootNode, node))
                {
                    return true;
                }
                if (IsChildOfAnother(rootNode, node.Children))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsNonPrimitiveTypeLeafNode(IOpcUaNode node)
        {
            // A leaf is true when its type cannot be converted to BEDATATYPE.
            if(node.IsSupportedPrimitiveType == false)
            {
                return node.IsLeaf;
            }

            return false;
        }
        public static bool IsPrimitiveNonLeafNode(IOpcUaNode node)
        {
            if (node.IsSupportedPrimitiveType)
            {
                return node.IsLeaf == false;
            }

            return false;
        }

        public static NodeId GetNodeId(ExpandedNodeId expandedNodeId)
        {
            // Keeps only the identifier and namespace index. Any namespace URI or server index on
            // the expanded id is dropped.
            return new NodeId(expandedNodeId.Identifier, expandedNodeId.NamespaceIndex);
        }
    }
}
