using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings;
using Core.Controls.Api.Bindings.BindingProviders;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.OpcClient.Bindings;
using System.Collections.Concurrent;

namespace Peldevio.ApplicationFramework.Tools.Bindings
{
    /// <summary>
    /// Provides tool for bindings.
    /// </summary>
    public class BindingTool : ToolBase
    {
        private readonly ILazy<IBindingService> bindingService;

        /// <summary>
        /// Creates a new instance of <see cref="BindingTool"/>.
        /// </summary>
        public BindingTool()
            : this(ServiceContainerCF.GetServiceLazy<IBindingService>())
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="BindingTool"/>.
        /// </summary>
        /// <param name="bindingService">The binding service instance.</param>
        public BindingTool(ILazy<IBindingService> bindingService)
        {
            // Fails at construction instead of at Init when no lazy service wrapper is supplied.
            Assert.IsNotNull(bindingService, "bindingService");

            this.bindingService = bindingService;
        }

        /// <summary>
        /// Initialize ToolBase.
        /// </summary>
        protected override void RegisterServices()
        {
            // base.RegisterServices is not called, so only the property binder factory is
            // registered.
            base.RegisterService<IPropertyBinderFactory>(new PropertyBinderFactory());
        }

        /// <summary>
        /// See <see cref="ToolBase.Init()"/>.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The binding service is resolved only here, after base initialisation, so it must be
            // registered in the container by this point.
            bindingService.Value.RegisterBindingProvider(new TagBindingProvider());
        }
    }
}
