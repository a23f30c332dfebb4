using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Service responsible for contacting an OpcUa server and building a node for browsing
    /// </summary>
    public interface IOpcUaNodeExtractor
    {
        /// <summary>
        /// Results from browsing the objects folder of an OpcUa server.
        /// </summary>
        /// <returns>The resulting node, or a node with a message about encountered difficulties</returns>
        Task<NodeExtractionResult<LazyBrowseOpcUaNode>> CreateOpcUaNodeFromObjectsAsync();

        /// <summary>
        /// Results from browsing the specified nodes of an OpcUa server.
        /// </summary>
        /// <returns>The resulting nodes, or a node with a message about encountered difficulties</returns>
        Task<NodeExtractionResult<IEnumerable<IOpcUaNode>>> CreateOpcUaNodeFromNodesAsync(IEnumerable<IOpcUaAddressAndPositionInfo> nodeInfos);

        /// <summary>
        /// Extracts namespace array that's available in server namespace.
        /// </summary>
        /// <returns>Namespace array converted to the string array using UTF8 decoding.</returns>
        Task<string[]> ExtractNamespaceArrayAsync();

        /// <summary>
        /// Open a session before any of the browse or probe calls, and close it with
        /// DisconnectAsync when finished.
        /// </summary>
        Task ConnectAsync(string url);
        Task DisconnectAsync();

        /// <summary>
        /// Bounded probe of the server: it visits at most 2000 nodes and goes at most 8 levels deep
        /// by default, so large address spaces are only sampled.
        /// </summary>
        Task<ServerProbeResult> ProbeServerAsync(int maxNodes = 2000, int maxDepth = 8);
    }
}
