/*
 * Registers a lazily created template handler service. It is wired to the Ix environment service,
 * the project manager and the tool manager, all taken from ServiceContainerCF.
 */
using Core.Api.DI;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.vNext;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    [PeldevioTool]
    public sealed class TemplateHandlerTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The three services are fetched through GetServiceLazy when the factory runs, not
            // when this registration is made.
            base.RegisterServiceLazy<ITemplateHandlerService>(() => new TemplateHandlerService(ServiceContainerCF.GetServiceLazy<Abstractions.IIxEnvironmentService>(), new FileWrapper(), ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<Core.Api.Tools.IToolManagerIde>()));
        }
    }
}
