using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Thread helper class for applications based on WPF
    /// </summary>
    [PlatformFactory(typeof(DispatcherThreadHelper), typeof(WindowThreadHelper))]
    [PlatformFactoryUsage(TargetPlatform.WPF)]
    public class DispatcherThreadHelper : WindowThreadHelper
    {
        #region members

        /// <summary>
        /// This is the dispatcher of the thread that created the helper. All marshalling and
        /// message pumping goes to it.
        /// </summary>
        private readonly Dispatcher dispatcher;

        #endregion

        #region constructor

        /// <summary>
        /// Construtor captures the dispatcher of the creator thread.
        /// </summary>
        public DispatcherThreadHelper()
        {
            // This reuses an existing dispatcher for the thread without creating a new one.
            this.dispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);

            // create the default dispatcher if necessary
            if (this.dispatcher == null)
            {
                // CurrentDispatcher creates a dispatcher for this thread if none exists, so the
                // helper is tied to the constructing thread either way.
                this.dispatcher = Dispatcher.CurrentDispatcher;
            }
        }
        #endregion

        #region public static methods

        /// <summary>
        /// Processes all UI messages currently in the message queue.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1804")]
        private static void ProcessWindowMessages(Dispatcher dispatcher, DispatcherPriority priority)
        {
            DispatcherOperation operation = default(DispatcherOperation);

            DispatcherFrame frame = new DispatcherFrame();
            // The callback is queued at the given priority. It runs only after all work of higher
            // priority has been processed, and then it stops the nested frame.
            operation = dispatcher.BeginInvoke(priority, new DispatcherOperationCallback(delegate (object parameter)
            {
                frame.Continue = false;
                return null;
            }), frame);

            // Pumps all messages on the current thread until the specified 
            // priority is met and the frame is disabled
            Dispatcher.PushFrame(frame);
            // If PushFrame ended for another reason, such as the dispatcher shutting down, the
            // queued callback is aborted so that it does not run later.
            if (operation.Status != DispatcherOperationStatus.Completed)
            {
                operation.Abort();
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Checks if the delegate processing needs to marshaled
        /// </summary>
        public override bool InvokeRequired
        {
            get
            {
                Dispatcher currentDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);
                // Returns true on any thread other than the creator, including threads that have
                // no dispatcher at all, since null never equals the captured dispatcher.
                return (this.dispatcher == currentDispatcher) ? false : true;
            }
        }

        /// <summary>
        /// Processes all UI messages currently in the message queue.
        /// </summary>
        public override void DoEvents()
        {
            // Background priority pumps input, layout and render work, which all rank above it,
            // before control returns to the caller.
            ProcessWindowMessages(this.dispatcher, DispatcherPriority.Background);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Marshalls and handles a asynchronous method invocation
        /// </summary>
        /// <param name="method">The delegate to call</param>
        /// <param name="args">A array of arguments</param>
        protected override void MarshalInvokeAsynchronous(Delegate method, object[] args)
        {
            // Fire and forget: the operation is not returned, so exceptions thrown by the method
            // surface on the dispatcher thread.
            this.dispatcher.BeginInvoke(method, args);
        }

        /// <summary>
        /// Marshalls and handles a synchronized method invocation
        /// </summary>
        /// <param name="method">The delegate to call</param>
        /// <param name="args">A array of arguments</param>
        protected override object MarshalInvokeSynchronized(Delegate method, object[] args)
        {
            // Blocks until the call completes on the dispatcher thread. Calling this from another
            // thread while that thread waits on this one will deadlock.
            return this.dispatcher.Invoke(method, args);
        }

        #endregion
    }
}
