/*
 * Tool whose service registration runs the base registrations first, then adds an ISplashService
 * built by the platform factory.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    public sealed class SplashServiceTool : ToolBase
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            this.RegisterService<ISplashService>(ServiceContainerCF.GetService<IPlatformFactoryService>().Create<ISplashService>());
        }
    }
}
