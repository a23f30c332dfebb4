/*
 * Registers the DotNet runner service through a factory after the base tool's own registrations,
 * so the runner is created only when that factory runs.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    /// <summary>
    /// Tool that provides the DotNet runner service
    /// </summary>
    [PeldevioTool]
    internal sealed class DotNetRunnerTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            base.RegisterServiceLazy<IDotNetRunnerService>(() => new DotNetRunnerService());
        }
    }
}
