/*
 * A tool that names itself "CreateSeriesTool" during initialization and then registers one new
 * CreateSeriesService as the ICreateSeriesService implementation when its services are registered.
 */
using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;

namespace Peldevio.ApplicationFramework.Tools.CreateSeries
{
    [PeldevioTool]
    public class CreateSeriesTool : ToolBaseIde
    {
        protected override void Init()
        {
             // Name is assigned before base.Init() is called.
             Name = "CreateSeriesTool";
            base.Init();
        }

        protected override void RegisterServices()
        {
            RegisterService<ICreateSeriesService>(new CreateSeriesService());
        }
    }
}
