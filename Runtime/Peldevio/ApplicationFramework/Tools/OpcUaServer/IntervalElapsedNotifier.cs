namespace Peldevio.ApplicationFramework.Tools.OpcUaServer
{
    using Peldevio.ApplicationFramework.Common.Utilities;

    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    ///  IntervalElapsedNotifier notifies event consumers when the specified time interval elapsed.
    /// </summary>
    public class IntervalElapsedNotifier : IDisposable
    {
        /// <summary>
        /// Delegate for <see cref="IntervalElapsedEventHandler"/> event.
        /// </summary>
        /// <param name="interval"> The time interval corresponding to this notification event occured. </param>
        public delegate void IntervalElapsedEventHandler(TimeSpan interval);

        /// <summary>
        /// <see cref="IntervalElapsedEventHandler"/> event signature definition.
        /// </summary>
        public event IntervalElapsedEventHandler? IntervalElapsed;

        /// <summary>
        /// Key-Value collection of time intervals and timers.
        /// </summary>
        private readonly IDictionary<TimeSpan, Timer> timers;

        /// <summary>
        /// Lock to the instance.
        /// </summary>
        private readonly object instanceLock;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntervalElapsedNotifier"/> class.
        /// </summary>
        public IntervalElapsedNotifier()
        {
            timers = new Dictionary<TimeSpan, Timer>();
            instanceLock = new object();
        }

        /// <summary>
        /// Gets the current intervals that are being checked.
        /// </summary>
        public IEnumerable<TimeSpan> CurrentIntervals
        {
            get
            {
                lock (instanceLock)
                {
                    // Returns the live key collection, not a copy; the lock does not cover later
                    // enumeration.
                    return timers.Keys;
                }
            }
        }

        /// <summary>
        /// Add a time interval to the collection of timers.
        /// </summary>
        /// <param name="interval"> The time interval to add. </param>
        public void AddInterval(TimeSpan interval)
        {
            lock (instanceLock)
            {
                if (timers.TryGetValue(interval, out _))
                {
                    // already exist, don't do anything.
                    return;
                }

                // Created disabled and then started, so the first callback fires immediately with
                // the interval as its period.
                var timer = new Timer(this.TimerCallback, interval, -1, -1);
                timer.Change(TimeSpan.Zero, interval);
                timers.Add(interval, timer);
            }
        }

        /// <summary>
        /// Removes a specified interval from the collection of timers.
        /// </summary>
        /// <param name="interval"> The time interval to remove. </param>
        public void RemoveInterval(TimeSpan interval)
        {
            lock (instanceLock)
            {
                if (!timers.TryGetValue(interval, out Timer? timer))
                {
                    // timer doesn't exist. don't do anything.
                    return;
                }

                timer.Change(-1, -1);
                timer.Dispose();
                timers.Remove(interval);
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            lock (instanceLock)
            {
                foreach (Timer v in timers.Values)
                {
                    v.Change(-1, -1);
                    v.Dispose();
                }

                timers.Clear();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; state is the TimeSpan key given when the timer was
        /// created, so each interval's timer has its own callback state.
        /// </summary>
        private void TimerCallback(object? state)
        {
            TimeSpan intervalSpan = (TimeSpan)state!;

            var counter = new StopwatchPerformanceCounter();
            counter.Start();

            int interval = Convert.ToInt32(intervalSpan.TotalMilliseconds);

            lock (instanceLock)
            {
                // The interval may have been removed or the notifier disposed between the timer
                // firing and taking the lock; then nothing is raised.
                if (!timers.TryGetValue(intervalSpan, out Timer? timer))
                {
                    return;
                }

                // Stops the timer while handlers run, so a slow handler cannot cause overlapping
                // callbacks for the same interval.
                timer.Change(-1, -1);
            }

            // Raised outside the lock so handlers can add or remove intervals without blocking
            // other timers.
            OnIntervalElapsed(intervalSpan);

            counter.Stop();
            int duration = counter.Duration();
            // The next wait is shortened by the handler time, e.g. interval 1000 ms and handlers
            // taking 300 ms give a 700 ms wait.
            int actualInterval = interval - duration;

            // Keeps at least 20 ms between callbacks when handlers take as long as or longer than
            // the interval.
            if (actualInterval < 20)
            {
                actualInterval = 20;
            }

            lock (instanceLock)
            {
                // Checked again because RemoveInterval or Dispose may have run during the
                // handlers; restarting a disposed timer must be avoided.
                if (!timers.TryGetValue(intervalSpan, out Timer? timer))
                {
                    return;
                }

                timer.Change(actualInterval, interval);
            }
        }

        private void OnIntervalElapsed(TimeSpan interval)
        {
            if (IntervalElapsed == null)
            {
                return;
            }

            // Handlers run synchronously on the timer thread; an exception thrown here skips
            // restarting this timer.
            IntervalElapsed(interval);
        }
    }
}
