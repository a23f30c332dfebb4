/*
 * Registers each imported core service in the shared service container under the interface type
 * given in its export metadata. Each registration is a factory that returns the Lazy's Value, so
 * the service is created on first request and the same instance is returned afterwards.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Core.Api.Tools;
using Core.Api.Service;
using Core.Engine.Utilities;

using Core.Utilities.Assertion;
using Core.Utilities.CoreService;

[Export(typeof(ITool))]
internal sealed class ServiceRegistrationTool : ToolIde
{
    private readonly IEnumerable<System.Lazy<
        ICoreService, ICoreServiceMetadata>> _exportedCoreServices;

    [ImportingConstructor]
    public ServiceRegistrationTool(
        [ImportMany] IEnumerable<System.Lazy<
            ICoreService, ICoreServiceMetadata>> exportedCoreServices
    )
    {
        Assert.IsNotNull(
            exportedCoreServices,
            nameof(ServiceRegistrationTool)
        );

        _exportedCoreServices = exportedCoreServices;
    }

    public override void RegisterServices()
    {
        foreach (var service in _exportedCoreServices)
        {
            // Since C# 5, each foreach iteration gets its own variable, so each factory captures
            // its own service.
            ServiceContainerCF.Instance.AddService(
                service.Metadata.InterfaceType,
                (provider, type) => service.Value
            );
        }
    }
}
