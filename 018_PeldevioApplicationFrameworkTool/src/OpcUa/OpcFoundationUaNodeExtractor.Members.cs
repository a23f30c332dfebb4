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
    }
}
