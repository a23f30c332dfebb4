using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TypeList;

namespace Peldevio.ApplicationFramework.Tools.TypeReference
{
    /// <summary>
    /// Registers the reflection-only service, which reads control libraries in its own domain.
    /// The service takes the project manager when it is created, so that tool comes first.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(ProjectManager.ProjectManager), typeof(TypeListTool))]
    public class ReflectionOnlyTool : ToolBaseIde
    {
        public ReflectionOnlyTool()
        {
            this.Name = "Reflection Only Tool";
        }

        protected override void RegisterServices()
        {
            this.RegisterService<IReflectionOnlyService>(
                new ReflectionOnlyService(GetServiceLazy<ITypeListService>(), Core.Api.Service.ServiceContainerCF.GetService<IFeatureSecurityServiceIde>()));
            base.RegisterServices();
        }
    }
}
