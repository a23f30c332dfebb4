/*
 * Adds the build encryption service to the tool's services after the base registrations. It
 * registers a factory rather than an instance, so the service is created only when that factory
 * runs.
 */
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    [PeldevioTool]
    internal class BuildEncryptionTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Creating the service needs no arguments, so the lambda can run at any later point.
            base.RegisterServiceLazy<IBuildEncryptionService>(() => new BuildEncryptionService());
        }
    }
}
