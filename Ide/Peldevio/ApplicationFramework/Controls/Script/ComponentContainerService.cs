namespace Peldevio.ApplicationFramework.Controls.Script
{
    #region Using Directives

    using System;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Interfaces;

    #endregion

    /// <summary>
    /// You can add components or objects to this container (a "container" really is just a specialized
    /// collection.) Any component added to the container shares the same lifetime as the others, and
    /// all components are correctly disposed when the container is disposed.
    /// The container fires an event when components are added or removed from it.  When components are
    /// added, you can override the ComponentSite behavior by deriving from ComponentSite.
    /// </summary>
    public class ComponentContainerService : Container, IComponentContainerService, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// The IServiceProvider to collect services.
        /// </summary>
        private readonly IServiceProvider serviceProvider;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ComponentContainerService class.
        /// </summary>
        /// <param name="serviceProvider">
        /// The IServiceProvider to collect services.
        /// </param>
        public ComponentContainerService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Create a new <see cref="ISite"/> for the given <see cref="Component"/>.
        /// the default implementation will create an instance of <see cref="ISite"/>.
        /// </summary>
        /// <param name="component">The component to create an <see cref="ISite"/> for.</param>
        /// <param name="name">Name of the component as it appears in the container's
        /// namespace.</param>
        /// <returns>An sited instance of the component.</returns>
        protected override ISite CreateSite(IComponent component, string name)
        {
            ISite site = null;

            // Bindable objects get a BindableSite and every other component a ScriptSite, so the
            // site type follows the component's runtime type.
            if (component is BindableObject)
            {
                site = new BindableSite(component, this);
            }
            else
            {
                site = new ScriptSite(component, this);
            }

            // A null or empty name is replaced by a generated one, so every component added here
            // ends up with a non-empty site name.
            if (string.IsNullOrEmpty(name))
            {
                // The name service comes from the global service container, not from the provider
                // passed to this container.
                var serv = Core.Api.Service.ServiceContainerCF.GetService<INameCreationService>();
                // The generated name is based on this container and the component's type.
                name = serv.CreateNameSimple(this, component.GetType());
            }

            site.Name = name;
            return site;
        }

        /// <summary>
        /// A virtual method that retrieves a service based on the given service.
        /// The base implementation only searches itself for the given service.
        /// </summary>
        /// <param name="serviceType">The type of service to retrieve.</param>
        /// <returns>An instance of the requested service type, or null if the service type is not available.</returns>
        protected override object GetService(Type serviceType)
        {
            // Service lookups are passed to the provider given at construction; if it was null,
            // this call throws.
            return this.serviceProvider.GetService(serviceType);
        }

        void IComponentContainerService.AddComponent(IComponent component)
        {
            this.Add(component);
        }

        void IComponentContainerService.AddComponent(IComponent component, string name)
        {
            this.Add(component, name);
        }

        void IComponentContainerService.RemoveComponent(IComponent component)
        {
            this.Remove(component);
        }

        /// <summary>
        /// The explicit interface method routes to the overridden GetService, so callers using the
        /// interface also reach the injected provider.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return GetService(serviceType);
        }

        #endregion
    }
}
