/*
 * Minimal IComponent implementation: the site is routed through a protected virtual property, the
 * Disposed event accepts and drops every handler, and disposal runs the overridable Dispose(bool)
 * hook before marking the instance disposed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Core.Controls.Api
{
    public class LightComponent : IComponent
    {
        virtual public bool GenerateMember
        {
            get { return false; }
        }

        virtual protected ISite Site { get; set; }

        protected bool IsDisposed { get; private set; }
        
        virtual protected void Dispose(bool disposing)
        {
        }

        protected void Dispose()
		{
			Dispose(true);
			// IsDisposed is set only after the hook returns, so an override still sees false while
			// it runs.
			IsDisposed = true;
			GC.SuppressFinalize(this);
		}

        #region Implementation of IComponent

        event EventHandler IComponent.Disposed
        {
            add { }
            remove { }
        }

        ISite IComponent.Site
        {
            [DebuggerStepThrough]
            get { return Site; }
            [DebuggerStepThrough]
            set { Site = value; }
        }

        #endregion

        #region Implementation of IDisposable

        void IDisposable.Dispose()
        {
            Dispose();
        }
        #endregion
    }
}
