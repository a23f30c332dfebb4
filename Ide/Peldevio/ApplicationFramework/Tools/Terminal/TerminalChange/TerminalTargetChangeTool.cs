/*
 * Makes the terminal target change service available through the tool framework. Init sets the
 * tool's Name and then runs the base initialization, and RegisterServices builds one
 * TerminalTargetChangeService and registers it under ITerminalTargetChangeService.
 */
using System.ComponentModel.Composition;
using Core.Api.Tools;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Dynamics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Event;

namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    /// <summary>
    /// Declared dependent on EventBrokerTool so the tool framework orders this tool's start-up
    /// after it.
    /// </summary>
    [Export(typeof(ITool))]
    [Core.Api.Tools.DependentUpon(typeof(EventBrokerTool))]
    public class TerminalTargetChangeTool : ToolBase
    {        
        protected override void Init()
        {
            // Name is assigned before base.Init runs, so it is already set during the base
            // initialization.
            Name = Common.Interface.LoggingConstants.LoggingService;
            base.Init();
        }

        /// <summary>
        /// Most constructor arguments are lazy lookups from ServiceContainerCF, so no service is
        /// resolved while registering. The dynamics support helper and binder factory are wrapped
        /// in System.Lazy and are created only when first accessed.
        /// </summary>
        protected override void RegisterServices()
        {
            // The terminal target change service is created and registered here, once per tool
            // instance.
            RegisterService<ITerminalTargetChangeService>(new TerminalTargetChangeService(ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(), ServiceContainerCF.GetServiceLazy<IEventMapperService>(), new System.Lazy<IDynamicsSupportHelperIde>(() => new DynamicsSupportHelperIde()), new System.Lazy<IDynamicsBinderFactory>(() => new DynamicsBinderFactory()), ServiceContainerCF.GetServiceLazy<global::Peldevio.ApplicationFramework.Storage.Common.IStorageService>(), ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(), ServiceContainerCF.GetServiceLazy<IFastLoggingFeatureLogicService>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(), ServiceContainerCF.GetServiceLazy<ILegacyActionService>()));
        }
    }
}
