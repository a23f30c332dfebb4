/*
 * Gives a component a site that links it to a container, keeps a settable name, reports DesignMode
 * as true in every case, and answers service requests by passing them to the container when it is
 * a service provider, returning null otherwise.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Peldevio.ApplicationFramework.Common
{
    public class LightSite : System.ComponentModel.ISite, System.IServiceProvider
    {
        protected System.ComponentModel.IContainer m_Container;
        protected String m_Name;
        protected System.ComponentModel.IComponent m_Component;

        public LightSite(System.ComponentModel.IComponent component, System.ComponentModel.IContainer container)
        {
            this.m_Container = container;
            this.m_Component = component;
        }

        /// <summary>
        /// Derived classes can override this to supply extra services; the explicit
        /// IServiceProvider member calls it, so callers through the interface reach the override.
        /// </summary>
        protected virtual object GetService(Type serviceType)
        {
            IServiceProvider service = this.m_Container as IServiceProvider;
            if (service != null)
            {
                return service.GetService(serviceType);
            }
            return null;
        }

        #region ISite implementation

        System.ComponentModel.IComponent System.ComponentModel.ISite.Component
        {
            get { return this.m_Component; }
        }

        System.ComponentModel.IContainer System.ComponentModel.ISite.Container
        {
            get { return this.m_Container; }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        bool System.ComponentModel.ISite.DesignMode
        {
            get { return true; }
        }

        string System.ComponentModel.ISite.Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        object System.IServiceProvider.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }
        #endregion
    }
}
