/*
 * Limits how often a handler runs. The first Fire delivers at once and opens a window of the given
 * length. Fires inside that window keep only the latest sender, which is delivered when the timer
 * elapses. InvokeForUi posts each delivery to the dispatcher of the thread that called Fire, and a
 * lock-guarded flag keeps at most one posted call pending. The handler always gets
 * EventArgs.Empty.
 */
using Core.Utilities.Assertion;
using System;
using System.Timers;
using System.Windows.Threading;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// This utility class can be used to fire an event with throttling. The
    /// throttler receives a settings argument to configure the behavior.
    /// - The incoming event can be stored and fired after N milliseconds.
    ///   The incoming event can be given as parameter to the Fire method.
    /// </summary>
    public class EventThrottler : IDisposable
    {
        #region Construction

        /// <summary>
        /// The handler is a factory read again on every delivery, so a null result at that moment
        /// skips the call; dueTime sets the window length.
        /// </summary>
        public EventThrottler(Func<EventHandler> handler, TimeSpan dueTime)
        {
            Assert.IsNotNull(handler, "EventThrottler needs a handler to call");

            timer = new Timer();
            timer.Elapsed += Timer_OnElapsed;
            timer.Interval = dueTime.TotalMilliseconds;
            Assert.IsTrue(dueTime > TimeSpan.Zero, "DueTime needs to be greater than zero");
            // One-shot timer: each Start raises Elapsed once, so the window ends without further
            // ticks.
            timer.AutoReset = false;
            eventLock = new object();
            handlerInvoker = handler;
        }

        #endregion

        #region Fire

        public void Fire(object sender, EventArgs args)
        {
            Assert.IsNotNull(sender, "Firer must have a sender for the eventargs");
            Assert.IsNotNull(args, "Event must have event information");

            // With a 200 ms window, a Fire at 0 delivers and starts the timer. Fires at 50 and 120
            // are held, and the 120 sender is delivered at 200.
            if (timer.Enabled)
            {
                // Replaces any earlier held event, so only the last sender in the window survives.
                queuedArgument = new ThrottledEvent(Dispatcher.CurrentDispatcher, sender);
                return;
            }
            else
            {
                InvokeForUi(Dispatcher.CurrentDispatcher, sender);
            }
            timer.Start();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// If the timer elapsed
        /// 1) stop the timer
        /// 2) process the queued event sender, if any
        /// </summary>
        void Timer_OnElapsed(object sender, EventArgs args)
        {
            Timer timer = this.timer;
            timer.Stop();
            // The held event is delivered without restarting the timer, so a Fire after this point
            // is delivered at once.
            if (queuedArgument != null)
            {
                InvokeForUi(queuedArgument.Dispatcher, queuedArgument.Sender);
                queuedArgument = null;
            }
        }

        private void InvokeForUi(Dispatcher dispatcher, object sender)
        {
            EventHandler currentHandlerInvoker = handlerInvoker();
            if (currentHandlerInvoker == null)
            {
                return;
            }

            lock (eventLock)
            {
                // timerRunning marks a posted call that has not run yet; while it is set, further
                // deliveries are dropped rather than queued.
                if (timerRunning)
                {
                    return;
                }
                timerRunning = true;
            }

            dispatcher.BeginInvoke(new Action(() =>
            {
                lock (eventLock)
                {
                    // Cleared before the handler runs, so a Fire raised from inside the handler
                    // can post again.
                    timerRunning = false;
                }

                currentHandlerInvoker(sender, EventArgs.Empty);
            }));
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
                handlerInvoker = null;
            }
        }

        #endregion

        private readonly Timer timer;
        private Func<EventHandler> handlerInvoker;
        private ThrottledEvent queuedArgument;
        private bool timerRunning;
        private readonly object eventLock;

        private class ThrottledEvent
        {
            private readonly Dispatcher dispatcher;
            private readonly object sender;
            public ThrottledEvent(Dispatcher dispatcher, object sender)
            {
                this.dispatcher = dispatcher;
                this.sender = sender;
            }

            public Dispatcher Dispatcher
            {
                get { return dispatcher; }
            }

            public object Sender
            {
                get { return sender; }
            }
        }
    }
}
