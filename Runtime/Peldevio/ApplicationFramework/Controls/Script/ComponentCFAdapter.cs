/*
 * Gives adapters an IComponent implementation whose site is kept by a LightComponent created in
 * the constructor, while disposal is a no-op.
 */
using System;
using System.ComponentModel;
using Core.Controls.Api;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public abstract class ComponentCFAdapter : ObjectCFAdapter, IComponent
    {
        readonly IComponent m_lightComponent;
        public ComponentCFAdapter()
        {
            m_lightComponent = new LightComponent();
        }

        event EventHandler IComponent.Disposed
        {
            // Handlers are ignored, so Disposed never reaches any subscriber.
            add { }
            remove { }
        }

        ISite IComponent.Site
        {
            get { return m_lightComponent.Site; }
            set { m_lightComponent.Site = value; }
        }

        void IDisposable.Dispose()
        {

        }
    }
}
