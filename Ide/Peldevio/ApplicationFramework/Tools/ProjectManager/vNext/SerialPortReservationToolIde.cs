/*
 * Tool that registers the serial port reservation service. It resolves the cross reference and
 * project item finder services lazily from the global service container and passes both to a new
 * SerialPortReservationService.
 */
using Core.Api.CrossReference;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.vNext;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext;

[PeldevioTool]
public sealed class SerialPortReservationToolIde : ToolBaseIde
{
    private readonly ILazy<ICrossReferenceService> crossReferenceService;
    private readonly ILazy<IProjectItemFinder> projectItemFinder;

    public SerialPortReservationToolIde()
    {
        crossReferenceService = ServiceContainerCF.GetServiceLazy<ICrossReferenceService>();
        projectItemFinder = ServiceContainerCF.GetServiceLazy<IProjectItemFinder>();
    }

    /// <summary>
    /// The base registrations run first, then ISerialPortReservationService is added. That is the
    /// service ApplicationManifestCreator queries for the ReserveAll flag.
    /// </summary>
    protected override void RegisterServices()
    {
        base.RegisterServices();
        RegisterService<ISerialPortReservationService>(new SerialPortReservationService(crossReferenceService, projectItemFinder));
    }
}
