/*
 * Tool that hooks local-property binding into the IDE. RegisterServices adds binding source
 * description providers to both the component binder and the WPF dependency-object binder. Init
 * then adds a local-property data source provider and binding provider to the binding service. The
 * WPF provider gets the alias-based type resolver, so local property types come from the screen's
 * alias definitions.
 */
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Screen.Bindings;
using Peldevio.ApplicationFramework.Tools.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Design.Bindings
{
    [PeldevioTool]
    [DependentUpon(typeof(BindingToolIde))]
    internal sealed class BindingProviderRegistrationTool : ToolBaseIde
    {
        private readonly ILazy<IBindingService> bindableWidgetBindingService;

        /// <summary>
        /// The default constructor takes the binding service from the container as a lazy handle.
        /// Its Value is read only in Init.
        /// </summary>
        public BindingProviderRegistrationTool() : this(ServiceContainerCF.GetServiceLazy<IBindingService>())
        {
        }

        public BindingProviderRegistrationTool(ILazy<IBindingService> bindingService)
        {
            // A null handle is rejected at construction, not at first use in Init.
            Assert.IsNotNull(bindingService, "bindingService");
            bindableWidgetBindingService = bindingService;
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            ComponentPropertyBinderCF.RegisterBindingSourceDescriptionProvider(new LocalPropertyBindingSourceDescriptionProvider());
            // Each provider registered here and in Init is a separate new instance, including the
            // two LocalPropertyBindingProvider objects.
            DependencyObjectPropertyBinder.RegisterBindingSourceDescriptionProvider(new LocalPropertyBindingSourceDescriptionProviderWpf(new AliasConfigurationPropertyTypeResolver(), new LocalPropertyBindingProvider()));
        }

        protected override void Init()
        {
            base.Init();
            bindableWidgetBindingService.Value.RegisterDataSourceProvider(new LocalPropertyDataSourceProvider());
            bindableWidgetBindingService.Value.RegisterBindingProvider(new LocalPropertyBindingProvider());
        }
    }
}
