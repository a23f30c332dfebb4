namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.ComponentModel.Design;
    using Core.Component.Api.Design;

    /// <summary>
    /// Proxy to be used while showing a control (<see cref="IPeldevioEditor"/>) within a proxy, otherwise
    /// the control needs to be a <see cref="MarshalByRefObject"/>
    /// </summary>
    public class ContainedObjectProxy : PeldevioRealProxyBase
    {
        /// <summary>
        /// The designer host must also implement IDesignerHost, and its root component must be a
        /// MarshalByRefObject, otherwise the casts throw.
        /// </summary>
        private readonly IPeldevioDesignerHost designerHost;

        private readonly WeakReference obj;

        protected ContainedObjectProxy(IPeldevioDesignerHost designerHost)
            : base((MarshalByRefObject)((IDesignerHost)designerHost).RootComponent)
        {
            this.designerHost = designerHost;
            // A weak reference lets the root component be collected once the host is disposed,
            // while the proxy can still reach it if it is alive.
            this.obj = new WeakReference(((IDesignerHost)designerHost).RootComponent);
        }

        protected override MarshalByRefObject GetRealObjectInternal()
        {
            if (this.designerHost.IsDisposed)
            {
                // After the host is disposed, this returns null once the component has been
                // collected.
                return this.obj.Target as MarshalByRefObject;
            }

            return (MarshalByRefObject)((IDesignerHost)this.designerHost).RootComponent;
        }

        public static object GetTransparentProxy(object designerHost)
        {
            // The object passed in must be an IPeldevioDesignerHost, otherwise the cast throws.
            return new ContainedObjectProxy((IPeldevioDesignerHost)designerHost).GetTransparentProxy();
        }
    }
}
