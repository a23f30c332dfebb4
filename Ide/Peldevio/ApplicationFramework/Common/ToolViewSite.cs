using System;
using System.ComponentModel;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// This class is useful if you want to host a component in the ide
    /// </summary>
    public class ToolViewSite : ISite, IServiceProvider
    {
        private readonly IComponent _component;

        /// <summary>
        /// Constructor
        /// </summary>
        public ToolViewSite()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="component"></param>
        public ToolViewSite(IComponent component)
        {
            _component = component;
        }

        /// <summary>
        /// The site exposes only the hosted component; it has no container and no name, and is
        /// never in design mode.
        /// </summary>
        IComponent ISite.Component
        {
            get { return _component; }
        }

        IContainer ISite.Container
        {
            get { return null; }
        }

        bool ISite.DesignMode
        {
            get { return false; }
        }

        string ISite.Name
        {
            get { return null; }
            // Assigned names are ignored, so Name always stays null.
            set { }
        }

        /// <summary>
        /// Every service request goes to the shared service container, whatever component is
        /// hosted.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return ServiceContainerCF.Instance.GetService(serviceType);
        }
    }
}
