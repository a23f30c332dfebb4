/*
 * Rebuilds OPC UA nodes from the server for the structured tag instances that belong to this
 * controller. NodeSelectionAsync connects to the controller's URL, gathers those instances, and
 * maps each stored address to browse info using the server's live namespace array. It then has the
 * extractor build nodes and synchronizes namespaces on the result. The disconnect sits in a
 * finally block, so it runs on every exit after the connect succeeds.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider.Synchronization
{
    public class OpcUaNodeSynchSelector : OpcUaNodeSelector
    {
        /// <summary>
        /// Supplies the global structured tags; the two-argument constructor resolves it from the
        /// service container.
        /// </summary>
        private readonly IOpcClientServiceIde m_OpcClientServiceIde;

        #region Construction

        public OpcUaNodeSynchSelector(IDataSourceContainer controller, IOpcUaNodeExtractor opcUaNodeExtractor) : this(controller, opcUaNodeExtractor, Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceIde>())
        {
        }

        public OpcUaNodeSynchSelector(IDataSourceContainer controller, IOpcUaNodeExtractor opcUaNodeExtractor, IOpcClientServiceIde opcClientServiceIde) : base(controller, opcUaNodeExtractor)
        {
            m_OpcClientServiceIde = opcClientServiceIde;
        }

        #endregion

        #region Specialized interface implementation

        public async override Task<IList<IOpcUaNode>> NodeSelectionAsync(bool multiSelect)
        {
            var countedNodes = new List<IOpcUaNode>();

            // Connect sits outside the try, so DisconnectAsync only runs once ConnectAsync has
            // completed.
            await m_OpcUaNodeExtractor.ConnectAsync(m_Controller.Url);

            try
            {
                // Materialized once, so the global tag list is filtered a single time.
                var startingNodes = GetTagInstancesToBeDeleted().ToArray();
                // The namespace array is read here, which needs the connection opened above.
                var rootNodes = await GetRootNodesFromStartingNodes(startingNodes);
                // A null ParentDescriptor marks each browse info as a root node. The projection is
                // lazy, so any exception from GetNamespaceIndex surfaces inside the extractor
                // call.
                var addressAndPositionDescriptors = rootNodes.Select(node => new OpcUaAddressAndPositionInfo { BrowseInfo = node, ParentDescriptor = null });
                var opcUaNodes = await m_OpcUaNodeExtractor.CreateOpcUaNodeFromNodesAsync(addressAndPositionDescriptors);
                // A null extraction returns the empty list, and the finally block still
                // disconnects.
                if (opcUaNodes == null)
                    return countedNodes;

                OutputNodeExtractionResult(opcUaNodes);
                countedNodes = opcUaNodes.ExtractionSource.ToList();
                SynchronizeNamespaces(countedNodes, opcUaNodes.NamespaceArray);
            }
            finally
            {
                await m_OpcUaNodeExtractor.DisconnectAsync();
            }
            return countedNodes;
        }

        private IOpcUaNodeBrowseInfo ToBrowseInfo(IAddressDescriptor addressDescriptor, string[] namespaceNames)
        {
            // The browse info names the id type ("Numeric" or "String") as OpcUaNodeUtility reads it.
            // Both take their namespace index from the server's current namespace array, not a
            // stored index.
            if (addressDescriptor is OpcUaNumericNodeID nameSpacedAddressDescriptor)
                return new OpcUaNodeBrowseInfo(nameSpacedAddressDescriptor.Identifier.Value, nameSpacedAddressDescriptor.BrowseName, GetNamespaceIndex(nameSpacedAddressDescriptor.NameSpacePrefix, namespaceNames), OpcUaNodeUtility.NumericIdType, "");
            if (addressDescriptor is OpcUaStringNodeID stringAddressDescriptor)
                return new OpcUaNodeBrowseInfo(stringAddressDescriptor.Identifier, stringAddressDescriptor.BrowseName, GetNamespaceIndex(stringAddressDescriptor.NameSpacePrefix, namespaceNames), OpcUaNodeUtility.StringIdType, "");
            // Other descriptor types yield null and are filtered out by
            // GetRootNodesFromStartingNodes.
            return null;
        }

        private ushort GetNamespaceIndex(string name, string[] namespaceNames)
        {
            // Single throws if no namespace info has this name, or if more than one does.
            var ns = m_Controller.OpcUaNamespaceInfos.Single(n => n.Name == name);
            // A URI at position 2 of the server array gives 2. A URI absent from the array gives
            // -1, which the cast turns into 65535.
            return (ushort)Array.IndexOf(namespaceNames, ns.Uri);
        }

        private async Task<IEnumerable<IOpcUaNodeBrowseInfo>> GetRootNodesFromStartingNodes(IEnumerable<IStructuredTagInstance> startingNodes)
        {
            var namespaceNames = await m_OpcUaNodeExtractor.ExtractNamespaceArrayAsync();

            // Deferred query: each address is converted only when the sequence is enumerated.
            return startingNodes
                .Select(node => ToBrowseInfo(node.InstanceMapping.AddressDescriptor, namespaceNames))
                .Where(node => node != null);
        }

        public override IEnumerable<IStructuredTagInstance> GetTagInstancesToBeDeleted()
        {
            // Only instances whose ControllerName equals this controller's Name are returned.
            return m_OpcClientServiceIde.GlobalController.GlobalStructuredTags.OfType<IStructuredTagInstance>().Where(a => a.ControllerName == m_Controller.Name);
        }

        #endregion
    }
}
