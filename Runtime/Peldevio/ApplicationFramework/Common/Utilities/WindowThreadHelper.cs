using System;
using System.Windows.Forms;
using Core.Api.Platform;
using Core.Api.DI.PlatformFactory;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Provides a mechanism to support cross-thread calls in a cross-platform way
    /// </summary>
    public abstract class WindowThreadHelper
    {
        /// <summary>
        /// Gets a value indicating whether invocation is required, that is, the caller is not running on the owning thread
        /// </summary>
        public abstract bool InvokeRequired { get; }

        public abstract void DoEvents();

        protected abstract object MarshalInvokeSynchronized(Delegate method, object[] args);

        protected abstract void MarshalInvokeAsynchronous(Delegate method, object[] args);

        public object InvokeSynchronized(Delegate method, params object[] args)
        {
            if (this.InvokeRequired)
            {
                return MarshalInvokeSynchronized(method, args);
            }

            return method.Method.Invoke(method.Target, args);
        }

        public void InvokeAsynchronous(Delegate method, params object[] args)
        {
            MarshalInvokeAsynchronous(method, args);
        }
    }

    /// <summary>
    /// Implementation of WindowThreadHelper for Windows Forms
    /// </summary>
    [PlatformFactoryAttribute(typeof(WinFormsThreadHelper), typeof(WindowThreadHelper))]
    [PlatformFactoryUsageAttribute(TargetPlatform.WindowsCE)]
    [PlatformFactorySimulationUsageAttribute]
    public class WinFormsThreadHelper : WindowThreadHelper
    {
        private readonly InvokerControl invokerCtrl;

        internal IntPtr Handle
        {
            get { return this.invokerCtrl.Handle; }
        }

        public WinFormsThreadHelper()
        {
            // create the invoker control here and force a
            // creation of its handle so that InvokerRequired
            // can function properly
            invokerCtrl = new InvokerControl();
            IntPtr handle = invokerCtrl.Handle;
        }

        public override bool InvokeRequired
        {
            get { return invokerCtrl.InvokeRequired; }
        }

        public override void DoEvents()
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                ApplicationCE.DoEvents();
                return;
            }

            Application.DoEvents();

        }

        protected override void MarshalInvokeAsynchronous(Delegate method, object[] args)
        {
            this.invokerCtrl.BeginInvoke(method, args);
        }

        protected override object MarshalInvokeSynchronized(Delegate method, object[] args)
        {
            return this.invokerCtrl.Invoke(method, args);
        }
    }
}
