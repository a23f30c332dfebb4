/*
 * A control used to run an event handler on its owning UI thread through Control.Invoke.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class InvokerControl : Control
    {
        public InvokerControl()
        {
            syncObject = new object();
        }

        public void SendEvent(EventHandler eventHandler, params object[] args)
        {
            // The lock serialises callers. Invoke blocks until the handler returns, and it passes
            // this control as sender with a fresh EventArgs.
            lock (syncObject)
            {
                var arguments = new object[] { this, new EventArgs() };
                Invoke(eventHandler, arguments);
            }
        }

        private readonly object syncObject;
    }
}
