/*
 * Exports a cross-reference provider through MEF that pairs the designer-project-item metadata
 * base with OPCUAServerMetadataFinder, passing the OPC UA server namespace constant to the base
 * constructor.
 */
using System.ComponentModel.Composition;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.OPCUAServer
{
    [Export(typeof(ICrossReferenceProvider))]
    class OPCUAServerMetadataProvider : DesignerProjectItemMetadataProvider<OPCUAServerMetadataFinder>
    {
        public OPCUAServerMetadataProvider() : base(OpcUaServerConstant.NAMESAPCE)
        {
        }
    }
}
