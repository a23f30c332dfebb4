/*
 * Provides a base for choosing OPC UA nodes for a controller, leaving the selection and the choice
 * of tag instances to delete to subclasses. Subclasses get the controller and node extractor from
 * the constructor and share two helpers: one reports the nodes that extraction ignored, and the
 * other syncs the browsed namespaces with the controller and then prefixes the chosen nodes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    public abstract class OpcUaNodeSelector : IOpcUaNodeSelector
    {
        protected readonly IDataSourceContainer m_Controller;
        protected readonly IOpcUaNodeExtractor m_OpcUaNodeExtractor;

        protected OpcUaNodeSelector(IDataSourceContainer controller, IOpcUaNodeExtractor opcUaNodeExtractor)
        {
            this.m_Controller = controller;
            this.m_OpcUaNodeExtractor = opcUaNodeExtractor;
        }

        public abstract Task<IList<IOpcUaNode>> NodeSelectionAsync(bool multiSelect);

        public abstract IEnumerable<IStructuredTagInstance> GetTagInstancesToBeDeleted();

        protected void OutputNodeExtractionResult(NodeExtractionResult nodeExtractionResult)
        {
            var outputWindowService = ServiceContainerCF.GetService<IOutputWindowService>();
            // Each ignored node adds one message, and all of them go to the output window in a
            // single Print call.
            outputWindowService.Print(nodeExtractionResult.IgnoredNodes.Select(x => x.GetIgnoreMessage()).ToArray());
        }

        protected void SynchronizeNamespaces(IEnumerable<IOpcUaNode> nodes, string[] browsedNamespaces)
        {
            var namespaceSynchronizer = new NamespaceSynchronizer(browsedNamespaces, m_Controller);
            var namespaceSynchResult = namespaceSynchronizer.Synchronize();

            // This must run after Synchronize, because the index-to-prefix map exists only in its
            // result.
            NamespaceSynchronizer.PopulateWithNamespacePrefix(nodes, namespaceSynchResult.NamespaceIndexToPrefixMap, m_Controller.OpcUaNamespaceNameBrowseNameSeparator);
        }
    }
}
