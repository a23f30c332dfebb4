/*
 * Adapts System.Threading.Timer to IBoundaryMonitorTimer so that BoundaryMonitor can be given
 * another timer implementation. The wrapped timer starts counting as soon as a constructor runs.
 * Each tick is forwarded to whatever TimerCallbackAction holds at that moment, and Change and
 * Dispose pass straight through to the wrapped timer.
 */
using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    internal class BoundaryMonitorTimerProxy : IBoundaryMonitorTimer
    {
        private readonly Timer timer;
        private Action<object> timerCallbackAction;

        public BoundaryMonitorTimerProxy(object state, int dueTime, int period)
        {
            timer = new Timer(BoundaryMonitorTimerCallback, state, dueTime, period);
        }

        public BoundaryMonitorTimerProxy(object state, long dueTime, long period)
        {
            timer = new Timer(BoundaryMonitorTimerCallback, state, dueTime, period);
        }

        public BoundaryMonitorTimerProxy(object state, TimeSpan dueTime, TimeSpan period)
        {
            timer = new Timer(BoundaryMonitorTimerCallback, state, dueTime, period);
        }

        private void BoundaryMonitorTimerCallback(object state)
        {
            // The action is assigned after construction, so a tick that arrives before it is set
            // does nothing.
            if (this.TimerCallbackAction != null)
            {
                this.TimerCallbackAction(state);
            }
        }

        public Action<object> TimerCallbackAction
        {
            get { return this.timerCallbackAction; }
            set { this.timerCallbackAction = value; }
        }

        /// <summary>
        /// Returns the wrapped timer's result; BoundaryMonitor does not use it.
        /// </summary>
        public bool Change(int dueTime, int period)
        {
            return timer.Change(dueTime, period);
        }

        public bool Change(long dueTime, long period)
        {
            return timer.Change(dueTime, period);
        }

        public bool Change(TimeSpan dueTime, TimeSpan period)
        {
            return timer.Change(dueTime, period);
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
