/*
 * Helper checks and tree-building routines for the OPC UA node extractor. They test nodes for
 * exclusion and record each excluded node with a reason through AddIgnoredNodes. They link nodes
 * already known by id to a parent, either as its base type or as a child. They also turn browse
 * reference collections into LazyBrowseOpcUaNode lists, where the references dictionary maps each
 * node id to its outgoing references and is shared by every recursive loader closure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Opc.Ua;


namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
        private bool IsNamespaceArrayNode(NodeId nodeId)
        {
            return nodeId == Opc.Ua.VariableIds.Server_NamespaceArray;
        }

        /// <summary>
        /// Returns true only when a HasTypeDefinition entry exists and at least one of its targets
        /// is PropertyType; a missing key returns false instead of throwing.
        /// </summary>
        private bool HasPropertyTypeDefinition(Dictionary<NodeId, ReferenceDescriptionCollection> references)
        {
            if (references.ContainsKey(ReferenceTypeIds.HasTypeDefinition))
            {
                ReferenceDescriptionCollection typeRefs = references[ReferenceTypeIds.HasTypeDefinition];
                return typeRefs.Any(r => r.NodeId == VariableTypeIds.PropertyType);
            }
            return false;
        }

        /// <summary>
        /// When nodeId is not in nodes the parent is left untouched and false is returned. A
        /// HasTypeDefinition reference replaces any earlier BaseType, while every other reference
        /// type appends to Children.
        /// </summary>
        private bool AttachReferencedNode(NodeId nodeId, Dictionary<NodeId, IOpcUaNode> nodes, IOpcUaNode parentNode, ReferenceDescription reference)
        {
            if (nodes.TryGetValue(nodeId, out IOpcUaNode referenceNode))
            {
                if (reference.ReferenceTypeId == ReferenceTypeIds.HasTypeDefinition)
                {
                    parentNode.BaseType = referenceNode;
                }
                else
                {
                    parentNode.Children.Add(referenceNode);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each Ignore check logs the node with its reason before returning true, so a true result
        /// means the node is already recorded as ignored.
        /// </summary>
        private bool IgnoreUnsupportedIdentifierType(IOpcUaNode node)
        {
            if(!OpcUaNodeUtility.IsIdentifierTypeSupported(node))
            {
                AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.UnsupportedType));
                return true;
            }
            return false;
        }

        private bool IgnoreNonPrimitiveTypeLeafNode(IOpcUaNode node)
        {
            if(OpcUaNodeUtility.IsNonPrimitiveTypeLeafNode(node))
            {
                AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.NonPrimitiveLeaf));
                return true;
            }
            return false;
        }

        private bool IgnoreArrayNode(IOpcUaNode node)
        {
            if(node.IsArray)
            {
                AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.ArrayType));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null, empty or non-numeric text yields AccessLevel 0, while "3" yields (AccessLevel)3.
        /// </summary>
        private AccessLevel StringToInteger(string value)
        {
            if(!int.TryParse(value, out int result))
            {
                return (AccessLevel)0;
            }
            return (AccessLevel)result;
        }

        private IList<LazyBrowseOpcUaNode> BrowseChildNodes(NodeId nodeId)
        {
            // Blocks the calling thread until the asynchronous browse finishes.
            return GetLazyStructureAsync(nodeId, true).GetAwaiter().GetResult();
        }

        private List<LazyBrowseOpcUaNode> LoadChildNodesSynchronously(ReferenceDescriptionCollection refs, Dictionary<NodeId, ReferenceDescriptionCollection> references, HashSet<NodeId> excludedIds = null)
        {
            var treeNodeList = new List<LazyBrowseOpcUaNode>(refs.Count);
            foreach (var node in refs)
            {
                var nodeId = OpcUaNodeUtility.GetNodeId(node.NodeId);
                // For an excluded node the loader recurses without excludedIds, so exclusion does
                // not reach its descendants, and the node is flagged ChildrenLoaded = false.
                if (excludedIds != null && excludedIds.Contains(nodeId))
                {
                    Func<IList<LazyBrowseOpcUaNode>> loadNodeSynchronously = () =>
                    {
                        if (!references.TryGetValue(nodeId, out ReferenceDescriptionCollection reference))
                        {
                            reference = new ReferenceDescriptionCollection();
                        }
                        return LoadChildNodesSynchronously(reference, references);
                    };
                    treeNodeList.Add(new LazyBrowseOpcUaNode(loadNodeSynchronously, CreateOpcUaNodeBrowseInfoFromRefDescr(node))
                    {
                        ChildrenLoaded = false
                    });
                    continue;
                }

                // A node with no references entry gets an empty collection, so invoking its loader
                // returns an empty list rather than failing.
                references.TryGetValue(nodeId, out ReferenceDescriptionCollection childReferences);
                if (childReferences == null)
                {
                    childReferences = new ReferenceDescriptionCollection();
                }
                // This closure keeps excludedIds, so exclusion still applies one level deeper when
                // the loader runs.
                Func<IList<LazyBrowseOpcUaNode>> loadChildNodeSynchronously = () => LoadChildNodesSynchronously(childReferences, references, excludedIds);
                treeNodeList.Add(new LazyBrowseOpcUaNode(loadChildNodeSynchronously, CreateOpcUaNodeBrowseInfoFromRefDescr(node))
                {
                    ChildrenLoaded = true
                });
            }
            return treeNodeList;
        }
    }
}
