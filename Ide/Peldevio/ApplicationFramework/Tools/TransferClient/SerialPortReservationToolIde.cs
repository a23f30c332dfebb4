/*
 * Tool that publishes ISerialPortReservationService to the IDE. The constructor takes lazy handles
 * to the cross-reference service and the project item finder from the service container.
 * RegisterServices then hands those same handles to a new SerialPortReservationService. The
 * services behind them are resolved only when the reservation check first reads them.
 */
using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.TransferClient
{
  /// <summary>
  /// The tool which holds the <see cref="SerialPortReservationService"/>.
  /// </summary>
  [PeldevioTool]
  public sealed class SerialPortReservationToolIde : ToolBaseIde
  {
    private readonly ILazy<ICrossReferenceService> crossReferenceService;
    private readonly ILazy<IProjectItemFinder> projectItemFinder;
    
    /// <summary>
    /// Lazy handles are requested here so that dependent services need not be built when the tool
    /// is constructed.
    /// </summary>
    public SerialPortReservationToolIde()
    {
      crossReferenceService = ServiceContainerCF.GetServiceLazy<ICrossReferenceService>();
      projectItemFinder = ServiceContainerCF.GetServiceLazy<IProjectItemFinder>();
    }

    protected override void RegisterServices()
    {
      // Base registrations run first, before this tool adds its own service.
      base.RegisterServices();

      RegisterService<ISerialPortReservationService>(
        new SerialPortReservationService(crossReferenceService, projectItemFinder));
    }
  }
}
