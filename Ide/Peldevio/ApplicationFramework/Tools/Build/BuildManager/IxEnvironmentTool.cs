/*
 * Registers the Ix environment service when the tool sets up its services, building it with file,
 * directory and environment wrappers.
 */
#region Using Directives

using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.IO;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    [PeldevioTool]
    public sealed class IxEnvironmentTool : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // Unlike the lazy registrations beside it, this one builds the instance at once,
            // during RegisterServices.
            base.RegisterService<IIxEnvironmentService>(new IxEnvironmentService(new FileWrapper(), new DirectoryWrapper(), new EnvironmentWrapper()));
        }
    }
}
