/*
 * Decides whether every serial port has to be reserved. It answers yes only when two things hold
 * together. The project must contain a SetActiveDisplay action reference, found through the
 * cross-reference service. At least one controller project item must have a driver whose port
 * usage supports dynamic serial port assignment. Both services are reached through lazy handles,
 * so they are resolved on the first call and not when the service is built.
 */
using System.Linq;
using ControllerLibrary;
using Core.Api.CrossReference;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Interfaces;
using static ControllerLibrary.Constants;

namespace Peldevio.ApplicationFramework.Tools.TransferClient
{
  internal class SerialPortReservationService : ISerialPortReservationService
  {
    private readonly ILazy<ICrossReferenceService> crossReferenceService;
    private readonly ILazy<IProjectItemFinder> projectItemFinder;

    public SerialPortReservationService(
      ILazy<ICrossReferenceService> crossReferenceService,
      ILazy<IProjectItemFinder> projectItemFinder)
    {
      this.crossReferenceService = crossReferenceService;
      this.projectItemFinder = projectItemFinder;
    }

    bool ISerialPortReservationService.RequiresAllSerialPortsReservation()
    {
      // The references are filtered again by action name, so only items whose ActionName matches
      // exactly count.
      bool anySetActiveDisplayAction =
        crossReferenceService.Value
          .GetReferences<IActionCrossReferenceItem>(ActionNames.SetActiveDisplay)
          .Where(item => item.ActionName == ActionNames.SetActiveDisplay)
          .Any();

      // This query runs even when the first result is false, because both are evaluated before the
      // combined check.
      bool anyDynamicSerialPortAssignmentController =
        projectItemFinder.Value.GetProjectItems<ControllerProjectItem>()
          .Select(item => item.ContainedObject as IDataSourceContainer)
          .Select(dataSource => dataSource.DriverObject)
          .OfType<CommunicationPortUsage.ICommunicationPortUsage>()
          .Where(portUsage => portUsage.SupportsDynamicSerialPortAssignment)
          .Any();

      // Example: one SetActiveDisplay action but no driver that supports dynamic assignment gives
      // false.
      return anySetActiveDisplayAction && anyDynamicSerialPortAssignmentController;
    }
  }
}
