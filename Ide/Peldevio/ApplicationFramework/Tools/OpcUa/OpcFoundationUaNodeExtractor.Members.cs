using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public partial class OpcFoundationUaNodeExtractor
    {
        /// <summary>
        /// The browse and read calls need the session of <see cref="IOpcUaNodeExtractor.ConnectAsync"/>.
        /// </summary>
        private void EnsureConnected()
        {
            if (Session == null || !Session.Connected)
            {
                throw new ServiceResultException(StatusCodes.BadNotConnected, "The node extractor has no session: connect first.");
            }
        }

        /// <summary>
        /// Reads the server's namespace array into the names cache, where the extraction results take it from.
        /// </summary>
        private async Task FetchNamespaceTablesAsync()
        {
            DataValue value = await Session.ReadValueAsync(VariableIds.Server_NamespaceArray).ConfigureAwait(false);
            ProcessServerIndexValueFromService(value.Value);
        }

        /// <summary>
        /// A node is read once: nodes already in the attribute cache are not read again.
        /// </summary>
        private bool IsNodeToRead(NodeId nodeId)
        {
            return nodeId != null && !attributeCache.ContainsKey(nodeId);
        }

        /// <summary>
        /// The description attribute; an empty string when it was not read.
        /// </summary>
        private string ExtractDescription(NodeIdAttributeEntry a)
        {
            return ExtractValueFromDataValue(a, Opc.Ua.Attributes.Description);
        }

        /// <summary>
        /// The name of the .NET type of the node's data type; an empty string when it has none.
        /// </summary>
        private string ExtractDataTypeName(NodeIdAttributeEntry a)
        {
            return ExtractDataTypeFromDataValue(a)?.Name ?? string.Empty;
        }

        /// <summary>
        /// Extracts the node at a start address, with the nodes it references.
        /// </summary>
        private Task<Interfaces.IOpcUaNode> GetOpcUaNodeAsyncWithReferencedItems(System.Tuple<NodeId, Interfaces.IOpcUaParentDescriptor> startingAddress)
        {
            return ExtractNodeAsync(startingAddress.Item1, startingAddress.Item2);
        }

        /// <summary>The nodes whose children were loaded on demand or whose subtree was walked.</summary>
        private readonly HashSet<NodeId> loadedNodeIds = new HashSet<NodeId>();

        /// <summary>Set when only the navigation structure is browsed; nothing sets it in this version.</summary>
        private bool isNavigationOnlyMode;

        /// <summary>When set, children are not loaded on demand; nothing sets it in this version.</summary>
        private bool UseMaxDepth { get; set; }

        private bool IsNodeLoaded(NodeId nodeId)
        {
            return loadedNodeIds.Contains(nodeId);
        }

        /// <summary>True when the cache holds references for some node.</summary>
        private static bool ContainsLoadedReferences(Dictionary<NodeId, ReferenceDescriptionCollection> referenceDescriptionsCache)
        {
            return referenceDescriptionsCache != null && referenceDescriptionsCache.Values.Any(references => references.Count > 0);
        }

        /// <summary>Without a cache nothing is known of the node's children, so it is browsed.</summary>
        private static bool RequiresBrowse(Dictionary<NodeId, ReferenceDescriptionCollection> referenceDescriptionsCache)
        {
            return referenceDescriptionsCache == null;
        }

        /// <summary>Browses the structure below the node and marks it loaded.</summary>
        private async Task LoadChildrenAsync(NodeId nodeId, bool containsLoadedReferences)
        {
            await GetLazyStructureAsync(nodeId, UseMaxDepth).ConfigureAwait(false);
            loadedNodeIds.Add(nodeId);
        }

        /// <summary>Browses the whole structure below the Objects folder, with no depth limit.</summary>
        private async Task LoadAllSubNodes()
        {
            await GetLazyStructureAsync(ObjectIds.ObjectsFolder, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Walks the subtree of a node just added to <paramref name="nodeElements"/>, once per node,
        /// and returns the node; its id is the identifier and namespace its node info was given from its reference.
        /// </summary>
        private Interfaces.IOpcUaNode RecursiveCracking(Interfaces.IOpcUaNode node, Dictionary<NodeId, Interfaces.IOpcUaNode> nodeElements, string controllerName, string controllerNameOrId)
        {
            var nodeId = new NodeId(node.NodeInfo.Identifier, node.NodeInfo.NamespaceIndex);

            if (loadedNodeIds.Add(nodeId))
            {
                BuildOpcUaNodeTree(nodeId, node, nodeElements).GetAwaiter().GetResult();
            }

            return node;
        }

        /// <summary>The history child of a node; none is built, as no code shows what it holds.</summary>
        private Interfaces.IOpcUaNode RetrieveHistory(Interfaces.IOpcUaNode node)
        {
            return null;
        }

        /// <summary>
        /// Turns the references into lazy children of the result's root; with
        /// <paramref name="includeAttributes"/> their attributes are read first.
        /// </summary>
        private async Task BuildBranch(ReferenceDescriptionCollection references, NodeExtractionResult<LazyBrowseOpcUaNode> result, bool includeAttributes)
        {
            if (includeAttributes)
            {
                await ReadAttributes(references.Select(reference => OpcUaNodeUtility.GetNodeId(reference.NodeId))).ConfigureAwait(false);
            }

            foreach (var reference in references)
            {
                var nodeId = OpcUaNodeUtility.GetNodeId(reference.NodeId);
                result.ExtractionSource.Children.Add(new LazyBrowseOpcUaNode(() => BrowseChildNodes(nodeId), CreateOpcUaNodeBrowseInfoFromRefDescr(reference)));
            }
        }
    }
}
