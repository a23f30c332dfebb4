/*
 * Registers the tag synch-id assignment service as a tool, declared dependent on the OPC client
 * tool and the OPC UA server service tool.
 */
using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.OpcUaServer;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [PeldevioTool]
    [DependentUpon(typeof(OpcClientToolIde), typeof(OpcUaServerServiceToolIde))]
    public class TagIdToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // After the base registration, these four services are taken from the container and
            // handed to the assignment service, whose constructor subscribes to project-manager
            // and UA-server events.
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            var opcUaServerService = ServiceContainerCF.GetService<IOpcUaServerServiceIde>();
            var opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
            var tagChangedNotificationService = ServiceContainerCF.GetService<ITagChangedNotificationServiceCF>();
            this.RegisterService<ITagSynchIdAssignmentServiceIde>(new TagSynchIdAssignmentServiceIde(projectManager, opcClientService, tagChangedNotificationService, opcUaServerService));
        }
    }
}
