using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
    {
        /// <summary>
        /// Browses the inverse hierarchy nodes asynchronously.
        /// </summary>
        /// <param name="p_ParentNode">The <see cref="IOpcUaNode"/> parent to browse the inverse hierarchy nodes.</param>
        /// <param name="p_ObjectsDictionary">The nodes already created, by their node identifier.</param>
        /// <param name="p_BrowsedNodes">The items collected by browsing <paramref name="p_ParentNode"/>.</param>
        /// <param name="p_ProcessingNodes">Represents a set contains the packets processed on the current browse operation. It is used for avoiding cyclical loops.</param>
        /// <returns>A <see cref="Task"/> containing the current browsing operation.</returns>
        private async Task BrowseInverseHierarchyNodesAsync(IOpcUaNode p_ParentNode,
                                                            Dictionary<NodeId, IOpcUaNode> p_ObjectsDictionary,
                                                            ReferenceDescriptionCollection p_BrowsedNodes,
                                                            HashSet<NodeId> p_ProcessingNodes)
        {
            // Each reference is handled by the first step that claims it; every later step is
            // skipped through continue.
            foreach (var l_Reference in p_BrowsedNodes)
            {
                var t_NodeId = OpcUaNodeUtility.GetNodeId(l_Reference.NodeId);
                if (EntryAlreadyExistsInCreatedObjects(t_NodeId, p_ObjectsDictionary, p_ParentNode, l_Reference))
                {
                    continue;
                }

                // A reference taken over by the forward browse is not treated as a tag as well.
                if (await this.BrowseForwardReferencesAsync(l_Reference, t_NodeId, p_ObjectsDictionary, p_ParentNode, p_ProcessingNodes).ConfigureAwait(false))
                {
                    continue;
                }

                // Without tag conversion only the hierarchy found by the forward browse is kept.
                if (false == this.ConvertReadTags)
                {
                    continue;
                }

                var t_TagInfo = OpcFoundationUaNodeExtractor.TagConverter(l_Reference);
                if (this.IsInvalidNode(t_TagInfo))
                {
                    continue;
                }

                // The definition conversion runs before the excluded and unsupported checks, so
                // those nodes are still converted even though they are not added as children.
                await this.DataDefinitionSetConvertAsync(t_NodeId,
                                                         t_TagInfo,
                                                         p_ObjectsDictionary,
                                                         true,
                                                         p_ProcessingNodes).ConfigureAwait(false);

                if (this.IsExcludedNode(t_TagInfo) || this.IsUnsupportedNode(t_TagInfo))
                {
                    continue;
                }

                // An entry created for the same node identifier during the conversion takes the
                // place of the fresh tag, so the tree holds one object for each node identifier.
                if (p_ObjectsDictionary.ContainsKey(t_NodeId))
                {
                    t_TagInfo = p_ObjectsDictionary[t_NodeId];
                }
                else
                {
                    p_ObjectsDictionary.Add(t_NodeId, t_TagInfo);
                }

                p_ParentNode.Children.Add(t_TagInfo);
            }

        }

        /// <summary>
        /// Assigns the node information of the specified node asynchronously.
        /// </summary>
        /// <param name="p_OpcUaNode">The node whose information is assigned.</param>
        /// <param name="p_NodeId">The node identifier to read the information from.</param>
        private async Task AssignNodeInfoInDataItemTreeAsync(IOpcUaNode p_OpcUaNode,
                                                                NodeId p_NodeId)
        {
            // A node without node information keeps its tree position, but no type, access level
            // or value rank is read for it.
            if (p_OpcUaNode.NodeInfo == null)
            {
                return;
            }

            // The three attributes are read one after another with separate calls, not in a single
            // batch.
            p_OpcUaNode.NodeInfo.Type = await this.ExpandedNodeIdGetValueAsync(p_NodeId, this.GetNodeType).ConfigureAwait(false);
            p_OpcUaNode.NodeInfo.UserAccessLevel = this.ParseUserAccessLevel(await this.ExpandedNodeIdGetValueAsync(p_NodeId, this.GetNodeUserAccessLevel).ConfigureAwait(false));
            p_OpcUaNode.NodeInfo.ValueRank = await this.ExpandedNodeIdGetValueAsync(p_NodeId, this.GetNodeValueRank).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets the tags asynchronously.
        /// </summary>
        /// <param name="p_IOpcUaNode">The ingeneric node.</param>
        /// <param name="p_NodeId">The node identifier of <paramref name="p_IOpcUaNode"/>.</param>
        /// <param name="p_ObjectsDictionary">The nodes already created, by their node identifier.</param>
        /// <param name="p_ReadTags">Denotes if the tags must be read.</param>
        /// <param name="p_ProcessingNodes">The nodes processed on the current browse operation, used for avoiding cyclical loops.</param>
        /// <returns>A <see cref="Task"/> containing true when the node has been browsed, otherwise false.</returns>
        public async Task<bool> GetTagsRecursivelyAsync(IOpcUaNode p_IOpcUaNode, NodeId p_NodeId, Dictionary<NodeId, IOpcUaNode> p_ObjectsDictionary, Boolean p_ReadTags = false, HashSet<NodeId> p_ProcessingNodes = null)
        {
            using IProgressTask progressTask = this.ProgressTaskGenericObject.BeginTask(string.Format(TextsIde.ImportingTags, p_IOpcUaNode.Name, TextsIde.ImportingTags), true, null, true);

            // A null set marks the top-level call; recursive calls pass the same set down so they
            // share one path.
            if (p_ProcessingNodes == null)
            {
                p_ProcessingNodes = new HashSet<NodeId>();
            }

            // Add returns false when the node is already on the current browse path, so a
            // reference loop ends here instead of recursing forever.
            if (!p_ProcessingNodes.Add(p_NodeId))
            {
                return false;
            }

            try
            {
                // The node stays on the processing path until the finally block, even when it is
                // rejected here.
                if (this.IsInvalidNode(p_IOpcUaNode)) return false;

                // The reference filter depends on p_ReadTags: all references when tags are read,
                // otherwise the filter without tags.
                var t_BrowsedNodes = await this.BrowseAsync(OpcFoundationUaNodeExtractor.CollectionCreator(p_NodeId, p_ReadTags ? OpcFoundationUaNodeExtractor.ReferencesFilterAll : OpcFoundationUaNodeExtractor.ReferencesFilterNoTags), true);

                if (await this.ShouldStopBrowsingAsync(t_BrowsedNodes, p_NodeId))
                {
                    return false;
                }

                // The browse results for each key are merged into one flat collection before they
                // are processed.
                var t_AllBrowsedNodes = new ReferenceDescriptionCollection(t_BrowsedNodes.Values.SelectMany(a => a));

                await this.BrowseNodesResultsAsync(p_IOpcUaNode, t_AllBrowsedNodes);

                await this.BrowseInverseHierarchyNodesAsync(p_IOpcUaNode, p_ObjectsDictionary, t_AllBrowsedNodes, p_ProcessingNodes);

                await this.AssignNodeInfoInDataItemTreeAsync(p_IOpcUaNode, p_NodeId);
            }
            finally
            {
                // Removing the node on the way out keeps the set limited to the current path, so a
                // node reached again through a different branch is browsed again rather than
                // skipped.
                p_ProcessingNodes.Remove(p_NodeId);
            }

            // True is returned only when the whole browse ran without stopping early.
            return true;
        }
    }
}
