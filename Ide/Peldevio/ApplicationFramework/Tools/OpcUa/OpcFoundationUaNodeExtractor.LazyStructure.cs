/*
 * Builds client-side OPC UA node objects from a server's address space. ExtractNodeAsync reads a
 * node's display name and data type through a cache, creates the node and fills its subtree.
 * GetLazyStructureAsync browses Organizes, HasProperty and HasComponent references below a node
 * level by level, caching each browsed node's references by node id. It then hands them to
 * LoadChildNodesSynchronously. TryLoadChildrenAsync decides whether a node's children still have
 * to be loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// OPC Foundation UA node extractor.
    /// </summary>
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
        /// <summary>
        /// Extract node async.
        /// </summary>
        public async Task<IOpcUaNode> ExtractNodeAsync(NodeId nodeId, IOpcUaParentDescriptor parent)
        {
            // The scope is disposed when the block exits, including when an awaited call throws.
            using (new BlockRecursionScope())
            {
                // A new dictionary is made for each call and handed to BuildOpcUaNodeTree, so
                // nothing in it carries over between extractions.
                var dictionary = new Dictionary<NodeId, IOpcUaNode>();

                var displayName = await GetCachedNodeAttributeAsync<string>(nodeId, ExtractDisplayName).ConfigureAwait(false);

                var dataTypeName = await GetCachedNodeAttributeAsync<string>(nodeId, ExtractDataTypeName).ConfigureAwait(false);

                var opcUaNode = OpcUaNodeUtility.CreateOpcUaNode(nodeId, displayName, dataTypeName, out var opcUaNodeInfo, parent);

                // If the tree cannot be built, the caller gets null instead of a partly built
                // node.
                if (!await BuildOpcUaNodeTree(nodeId, opcUaNode, dictionary, true, null).ConfigureAwait(false))
                    return null;

                // Only nodes that are not supported primitive types get their display name set
                // through the node info and parent.
                if (!opcUaNode.IsSupportedPrimitiveType)
                    SetDisplayName(opcUaNodeInfo, parent, displayName);

                return opcUaNode;
            }
        }

        /// <summary>
        /// Loads the children of a node, unless they are already known or the node has none.
        /// </summary>
        internal async Task<bool> TryLoadChildrenAsync(NodeId nodeId, Dictionary<NodeId, ReferenceDescriptionCollection> referenceDescriptionsCache)
        {
            // When UseMaxDepth is set, this never loads and always reports false.
            if (UseMaxDepth)
                return false;

            if (IsNodeLoaded(nodeId))
                return false;

            // Loading happens if the cache already holds references or if a browse is required;
            // otherwise nothing is loaded and false is returned.
            var containsLoadedReferences = ContainsLoadedReferences(referenceDescriptionsCache);
            if (!containsLoadedReferences && !RequiresBrowse(referenceDescriptionsCache))
                return false;

            await LoadChildrenAsync(nodeId, containsLoadedReferences).ConfigureAwait(false);

            return true;
        }

        /// <summary>
        /// Browses the node structure below a node.
        /// </summary>
        internal async Task<IList<LazyBrowseOpcUaNode>> GetLazyStructureAsync(NodeId nodeId, bool useMaxDepth)
        {
            // With useMaxDepth, levels at blockNumber 0, 1 and 2 are browsed fully and cached; the
            // fourth level is browsed only to see whether its nodes have children.
            const int maxDepth = 3;

            try
            {
                // The first browse covers only the direct references of the starting node.
                var browseDescriptions = InitBrowseDescriptionLinkedToTypes(nodeId, new[] { ReferenceTypeIds.Organizes, ReferenceTypeIds.HasProperty, ReferenceTypeIds.HasComponent });

                var browseResults = await BrowseTreeAsync(browseDescriptions, true).ConfigureAwait(false);

                var referenceDescriptions = new ReferenceDescriptionCollection(
                    browseResults.Values.SelectMany(c => c));

                // A node without references yields an empty list and skips the level loop.
                if (referenceDescriptions.Count == 0)
                    return new List<LazyBrowseOpcUaNode>();

                var referenceDescriptionsCache = new Dictionary<NodeId, ReferenceDescriptionCollection>();

                // The set is seeded with the start node so that a reference back to it is not
                // queued again. Add returns false for ids already seen, so each node is browsed at
                // most once, even when references form cycles.
                var toBeLoadedNodeIds = new HashSet<NodeId>()
                {
                    nodeId
                };
                var newNodeIds = new List<NodeId>(referenceDescriptions.Count);

                foreach (var referenceDescription in referenceDescriptions)
                {
                    var nodeIdValue = OpcUaNodeUtility.GetNodeId(referenceDescription.NodeId);
                    if (toBeLoadedNodeIds.Add(nodeIdValue))
                    {
                        newNodeIds.Add(nodeIdValue);
                    }
                }

                // blockNumber counts the levels browsed so far.
                var blockNumber = 0;
                var initialItemsReferenceTypePresent = new HashSet<NodeId>();

                while (newNodeIds.Count > 0)
                {
                    // For example, with useMaxDepth set, the root's children are browsed at block
                    // 0 and the grandchildren at block 1. The nodes found at block 2 are only
                    // checked here at block 3, and the loop then stops.
                    if (useMaxDepth && blockNumber >= maxDepth)
                    {
                        var lastBrowseDescriptions = new BrowseDescriptionCollection();
                        foreach (var newNodeId in newNodeIds)
                        {
                            lastBrowseDescriptions.AddRange(InitBrowseDescriptionLinkedToTypes(newNodeId, new[] { ReferenceTypeIds.Organizes, ReferenceTypeIds.HasProperty, ReferenceTypeIds.HasComponent }));
                        }

                        var lastBrowseResults = await BrowseTreeAsync(lastBrowseDescriptions, true).ConfigureAwait(false);

                        foreach (var newNodeId in newNodeIds)
                        {
                            // Nodes with at least one reference are only marked here; their
                            // references are not added to the cache.
                            if (lastBrowseResults.TryGetValue(newNodeId, out var referenceDescriptions2) && referenceDescriptions2.Count > 0)
                            {
                                initialItemsReferenceTypePresent.Add(newNodeId);
                            }
                        }

                        break;
                    }

                    var nextRecursionBrowseDescriptions = new BrowseDescriptionCollection();
                    foreach (var newNodeId in newNodeIds)
                    {
                        nextRecursionBrowseDescriptions.AddRange(InitBrowseDescriptionLinkedToTypes(newNodeId, new[] { ReferenceTypeIds.Organizes, ReferenceTypeIds.HasProperty, ReferenceTypeIds.HasComponent }));
                    }

                    var browseResultExtension = await BrowseTreeAsync(nextRecursionBrowseDescriptions, true).ConfigureAwait(false);

                    var nextNewNodeIds = new List<NodeId>();
                    foreach (var browseResult in browseResultExtension)
                    {
                        // The cache gets an entry for every node browsed at this level, even when
                        // it has no references.
                        referenceDescriptionsCache[browseResult.Key] = browseResult.Value;

                        foreach (var reference in browseResult.Value)
                        {
                            var nodeIdValue = OpcUaNodeUtility.GetNodeId(reference.NodeId);
                            if (toBeLoadedNodeIds.Add(nodeIdValue))
                            {
                                nextNewNodeIds.Add(nodeIdValue);
                            }
                        }
                    }
                    // The loop ends when a level turns up no node ids that were not seen before.
                    newNodeIds = nextNewNodeIds;

                    blockNumber++;
                }

                // The start node's own references are passed separately; they are never put into
                // the cache.
                return LoadChildNodesSynchronously(referenceDescriptions, referenceDescriptionsCache, initialItemsReferenceTypePresent);
            }
            catch (ServiceResultException e)
            {
                // Only ServiceResultException is wrapped, combining a newline, the connection text
                // and the server message; other exceptions pass through unchanged.
                throw new Exception("{0}{1}{2}".CurrentCultureFormat(Environment.NewLine, TextsIde.UnableConnectController, e.Message), e);
            }
        }
    }
}
