/*
 * Registers the intellisense service for the IDE, passing a lazy runner-service handle that is
 * resolved only when a restore runs.
 */
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Intellisense
{
    [PeldevioTool]
    public sealed class IntellisenseToolsIde : Common.Tools.ToolBaseIde
    {
        protected override void RegisterServices()
        {
            RegisterService<IIntellisenseService>( new IntellisenseService( Core.Api.Service.ServiceContainerCF.GetServiceLazy<Tools.Build.DotNetRunner.IDotNetRunnerService>()));
        }
    }
}
