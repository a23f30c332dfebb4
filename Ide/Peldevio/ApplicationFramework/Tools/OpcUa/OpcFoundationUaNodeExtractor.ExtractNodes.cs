/*
 * Extracts OPC UA nodes from a server session, starting from given addresses. Extraction resolves
 * every starting address concurrently, drops nulls, then loads namespace tables if none are
 * cached. The result bundles the nodes, the attribute names cache and the ignored-node records.
 * Node attributes are cached and read from the server one node at a time on a miss.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
  public partial class OpcFoundationUaNodeExtractor : IOpcUaNodeExtractor
  {
    private async Task<T> GetCachedNodeAttributeAsync<T>(
      Opc.Ua.NodeId nodeId,
      Func<OpcFoundationUaNodeExtractor.NodeIdAttributeEntry, T> selector)
    {
      OpcFoundationUaNodeExtractor.NodeIdAttributeEntry entry;
      // A cache hit needs no server call. On a miss the cache is checked again after the read, and
      // default(T) is returned if the read fails or adds no entry.
      if (this.attributeCache.TryGetValue(nodeId, out entry))
        return selector(entry);
      if (!await this.ReadAttributes(new Opc.Ua.NodeId[] { nodeId }).ConfigureAwait(false))
        return default (T);
      if (!this.attributeCache.TryGetValue(nodeId, out entry))
        return default (T);
      return selector(entry);
    }

    public async Task ConnectToServerAsync(string serverUrl)
    {
      this.Session = await this.serverConnection.ConnectAsync(serverUrl).ConfigureAwait(false);
    }

    public async Task<NodeExtractionResult<IEnumerable<IOpcUaNode>>> ExtractNodesAsync(
      IEnumerable<IOpcUaAddressAndPositionInfo> startingAddresses)
    {
      IOpcUaNode[] result;
      this.EnsureConnected();
      // Each starting address becomes a NodeId and parent descriptor pair, and all are resolved at
      // once, so the result can hold fewer nodes than inputs.
      result = (await Task.WhenAll<IOpcUaNode>((((IEnumerable<IOpcUaAddressAndPositionInfo>) startingAddresses.ToArray<IOpcUaAddressAndPositionInfo>()).Select<IOpcUaAddressAndPositionInfo, Tuple<NodeId, IOpcUaParentDescriptor>>((Func<IOpcUaAddressAndPositionInfo, Tuple<NodeId, IOpcUaParentDescriptor>>) (sa => sa.ToTuple()))).Select<Tuple<NodeId, IOpcUaParentDescriptor>, Task<IOpcUaNode>>(new Func<Tuple<NodeId, IOpcUaParentDescriptor>, Task<IOpcUaNode>>(this.GetOpcUaNodeAsyncWithReferencedItems))).ConfigureAwait(false)).Where<IOpcUaNode>((Func<IOpcUaNode, bool>) (node => node != null)).ToArray<IOpcUaNode>();
      // Namespace tables are fetched only while the names cache is empty, so later extractions
      // reuse them.
      if (!this.attributeNamesCache.Any<string>())
        await this.FetchNamespaceTablesAsync().ConfigureAwait(false);
      NodeExtractionResult<IEnumerable<IOpcUaNode>> nodeExtractionResult = new NodeExtractionResult<IEnumerable<IOpcUaNode>>((IEnumerable<IOpcUaNode>) result, this.attributeNamesCache, this.IgnoredNodesInfoToArray());
      return nodeExtractionResult;
    }

    private async Task<bool> TryAddNodeAsync(
      Opc.Ua.ReferenceDescription reference,
      Opc.Ua.NodeId parentNodeId,
      Dictionary<Opc.Ua.NodeId, IOpcUaNode> foundNodes,
      HashSet<Opc.Ua.NodeId> activeBranch,
      IOpcUaNode parentNode)
    {
      // False means the reference still needs other handling. True means it was consumed, even
      // when the node is ignored.
      if (reference.ReferenceTypeId != Opc.Ua.ReferenceTypeIds.HasTypeDefinition)
        return false;
      IOpcUaNode node = OpcFoundationUaNodeExtractor.CreateOpcUaNode(reference);
      if (!OpcUaNodeUtility.IsIdentifierTypeSupported(node))
      {
        this.AddIgnoredNodes(new IgnoredNodeInfo(node, IgnoredReason.UnsupportedType));
        return true;
      }
      if (this.isNavigationOnlyMode)
        await this.BuildOpcUaNodeTree(parentNodeId, node, foundNodes, false, activeBranch).ConfigureAwait(false);
      node.NodeRepresentation = NodeRepresentation.Folder;
      parentNode.BaseType = node;
      // The parent's entry in foundNodes is replaced by its type-definition node, which is also
      // set as its BaseType.
      foundNodes[parentNodeId] = node;
      return true;
    }
  }
}
