/*
 * Adds one metadata entry that marks a project item as an OPC UA server. When the target is an
 * IOpcUaServerRootComponent, one DesignerProjectItemMetadata entry with a single detail is added
 * to the container.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.OpcUaServer;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.OPCUAServer
{
    class OPCUAServerMetadataFinder : DesignerProjectItemMetadataFinder
    {
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature container, object target, Action<TTarget, string, TSource> addReference)
        {
            var root = target as IOpcUaServerRootComponent;
            // Any other target adds nothing.
            if (root == null) return;

            var xRef = new DesignerProjectItemMetadata()
            {
                ItemName = OpcUaServerPropertyConstants.OPCUA,
                Details = new List<DesignerProjectItemMetadataDetail>()
                {
                       new DesignerProjectItemMetadataDetail(OpcUaServerPropertyConstants.OPCUA,OpcUaServerPropertyConstants.OPCUASERVER)
                }
            };

            // The addReference callback is not used; the entry goes straight into the container.
            container.AddReference(xRef);
        }
    }
}
