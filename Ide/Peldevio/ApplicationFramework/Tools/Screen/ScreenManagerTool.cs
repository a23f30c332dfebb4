/*
 * Sets up screen management as a tool. During service registration it creates and registers the
 * screen manager, a momentary service and a screen-ID service, and adds a WPF local-property
 * source provider to the dependency-object binder. Init then registers a local-property binding
 * provider with the binding service, initialises the screen manager created earlier and registers
 * a local-property description provider with the component binder. The binding service is held
 * lazily and is first fetched in Init.
 */
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.Screen.Momentary;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Design.Bindings;
using Peldevio.ApplicationFramework.Tools.Screen.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenManagerTool : ToolBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScreenManagerTool));

        readonly ILazy<IBindingService> bindingService;
        IScreenManager screenManager;

        /// <summary>
        /// The parameterless constructor takes a lazy binding service from the service container.
        /// </summary>
        public ScreenManagerTool() : this(ServiceContainerCF.GetServiceLazy<IBindingService>())
        {

        }

        public ScreenManagerTool(ILazy<IBindingService> bindingService)
        {
            Assert.IsNotNull(bindingService, nameof(bindingService));
            Log.Debug("Creating ScreenManagerTool");
            Name = "ScreenManagerTool";
            this.bindingService = bindingService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Init dereferences this field, so RegisterServices must run before Init.
            screenManager = new ScreenManager();
            RegisterService(screenManager);
            DependencyObjectPropertyBinder.RegisterBindingSourceDescriptionProvider(
                new LocalPropertyBindingSourceDescriptionProviderWpf(new TraversingLocalPropertyTypeResolver(),
                    new LocalPropertyBindingProvider()));
            RegisterService<IMomentaryServiceWpf>(new MomentaryServiceWpf());
            RegisterService<IScreenIDService>(new ScreenIDService());
        }

        protected override void Init()
        {
            base.Init();
            // Reading Value here is the first point at which the binding service is resolved.
            bindingService.Value.RegisterBindingProvider(new LocalPropertyBindingProvider());
            screenManager.Init();
            ComponentPropertyBinderCF.RegisterBindingSourceDescriptionProvider(new LocalPropertyBindingSourceDescriptionProvider());
        }
    }
}
