using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcUa;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    /// <summary>
    /// The browse steps the selector calls, on the extractor the factory hands it: the server's
    /// Objects folder is browsed lazily for the dialog, and the picked nodes' addresses and
    /// positions are extracted into nodes, as the synchronizing selector does for its nodes.
    /// </summary>
    public partial class OpcUaNodeUISelector
    {
        private readonly List<IOpcUaAddressAndPositionInfo> tagDescriptors = new List<IOpcUaAddressAndPositionInfo>();

        /// <summary>
        /// Connects to the controller's server and browses its Objects folder; the session stays
        /// open while the dialog loads children. No observer hands nodes in this layer, so the
        /// dialog is always shown.
        /// </summary>
        private async Task<(bool ObserverIsSet, T Result, LazyBrowseOpcUaNode Node)> NodeExtractionAsync<T>(IDataSourceContainer controller)
        {
            await m_OpcUaNodeExtractor.ConnectAsync(controller.Url);
            var extraction = await m_OpcUaNodeExtractor.CreateOpcUaNodeFromObjectsAsync();
            return (false, default(T), extraction.ExtractionSource);
        }

        private void AddToTagDescriptors(IEnumerable<IOpcUaAddressAndPositionInfo> descriptors)
        {
            tagDescriptors.AddRange(descriptors);
        }

        /// <summary>
        /// Extracts the registered descriptors into nodes, reports the skipped ones, gives the nodes
        /// the controller's namespace prefixes and closes the session.
        /// </summary>
        private async Task<IList<IOpcUaNode>> CreateInstanceNodes(IEnumerable<LazyBrowseOpcUaNode> selectedItems, bool multiSelect, LazyBrowseOpcUaNode rootNode)
        {
            var nodes = new List<IOpcUaNode>();
            try
            {
                var extraction = await m_OpcUaNodeExtractor.CreateOpcUaNodeFromNodesAsync(tagDescriptors.ToArray());
                tagDescriptors.Clear();
                if (extraction == null)
                    return nodes;

                OutputNodeExtractionResult(extraction);
                nodes = extraction.ExtractionSource.ToList();
                SynchronizeNamespaces(nodes, extraction.NamespaceArray);
            }
            finally
            {
                await m_OpcUaNodeExtractor.DisconnectAsync();
            }
            return nodes;
        }
    }
}
