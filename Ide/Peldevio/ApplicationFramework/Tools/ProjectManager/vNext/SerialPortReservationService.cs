/*
 * Decides whether a project needs every serial port reserved, and registers that check in the
 * tool's services. Two conditions must both hold: the cross reference service reports a matching
 * action reference, and some controller's driver reports support for dynamic serial port
 * assignment.
 */
using Core.Api.CrossReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext;

internal class SerialPortReservationService : ISerialPortReservationService
{
    private readonly ILazy<ICrossReferenceService> crossReferenceService;
    private readonly ILazy<IProjectItemFinder> projectItemFinder;

    public SerialPortReservationService(ILazy<ICrossReferenceService> crossReferenceService, ILazy<IProjectItemFinder> projectItemFinder)
    {
        this.crossReferenceService = crossReferenceService;
        this.projectItemFinder = projectItemFinder;
    }

    bool ISerialPortReservationService.RequiresAllSerialPortsReservation()
    {
        // Asks the cross reference service for action references and keeps those whose ActionName
        // equals the given literal. Any single match is enough.
        bool requiresDynamicSerialPortAssignment = crossReferenceService.Value
            .GetReferences<IActionCrossReferenceItem>(new[] { "" })
            .Where(item => item.ActionName == "")
            .Any();

        // Walks every controller project item and takes its contained object's driver. Only
        // drivers that implement ICommunicationPortUsage count, and one of them must support
        // dynamic serial port assignment.
        bool requiresSerialPortDriverWithDynamicCommPortAssignment = projectItemFinder.Value
            .GetProjectItems<ControllerProjectItem>()
            .Select(controller => controller.ContainedObject as IDataSourceContainer)
            .Select(container => container.DriverObject)
            .OfType<CommunicationPortUsage.ICommunicationPortUsage>()
            .Any(portUsage => portUsage.SupportsDynamicSerialPortAssignment);

        // The non-short-circuit & means both queries always run. The result is true only when both
        // conditions hold.
        return requiresDynamicSerialPortAssignment & requiresSerialPortDriverWithDynamicCommPortAssignment;
    }
}
