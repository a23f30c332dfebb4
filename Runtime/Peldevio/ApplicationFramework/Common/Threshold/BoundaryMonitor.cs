/*
 * Samples a value on a timer, keeps a sliding window of the most recent samples, and hands the
 * window's average to a subclass, which decides whether a boundary event fires. Each tick of a
 * one-shot timer runs TimerCallbackAction. That handler reads a sample through the supplied
 * loader, updates the window, and re-arms the timer. The new interval depends on whether the
 * latest transformed sample lies inside LowerBoundary..UpperBoundary. Start must run before ticks
 * do any work, because it sets IsRunning and fills in default boundary and interval values; Stop
 * disposes the timer, while Pause and Resume only reschedule it. Subclasses implement
 * MonitorImplementation and raise BoundryReached through FireBoundaryReached or OnBoundryReached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Common.Threshold
{
    /// <summary>
    /// An IPeldevioReadOnlyTag object monitor that fires an event when the latest value is outside a specified threshold, pushing the object's 
    /// sampling interval to a specified rate. This rate is maintained until the latest value is back within the threshold.
    /// </summary>
    /// <typeparam name="TBoundaryValueType">Type of the boundry sample being monitored.</typeparam>
    public abstract class BoundaryMonitor<TBoundaryValueType> : IDisposable
    {
        #region Private constants
        /// <summary>
        /// Fallback interval in milliseconds, used wherever the initial, inside or outside interval
        /// is left at 0.
        /// </summary>
        private const int DEFAULT_SAMPLE_INTERVAL = 5000;
        #endregion

        #region Private member variables
        /// <summary>
        /// Caller-supplied sample reader; together with the int transform below it is asserted
        /// non-null in the constructor and used on every tick.
        /// </summary>
        private readonly Func<TBoundaryValueType> loadSampleImplementation;
        private readonly Func<TBoundaryValueType, int> samplesTransformImplementation;
        /// <summary>
        /// Delay in ms before the next tick; starts as the initial interval and is replaced after
        /// every sample by the inside or outside interval.
        /// </summary>
        private int latestSampleInterval;
        /// <summary>
        /// Null until Start creates a proxy, unless one was injected through the constructor; Stop
        /// disposes it and sets it back to null.
        /// </summary>
        private IBoundaryMonitorTimer timer;
        /// <summary>
        /// Sliding window of raw samples, shared with subclasses; between ticks it holds at most
        /// SampleCount items.
        /// </summary>
        protected readonly Queue<TBoundaryValueType> ValueHistory;
        /// <summary>
        /// Backing delegate for BoundryReached, changed only through the compare-exchange loops in
        /// add and remove.
        /// </summary>
        private EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> boundryReached;
        private readonly int sampleCount;
        private int insideBoundarySampleInterval;
        private int outsideBoundarySampleInterval;
        /// <summary>
        /// Both boundaries default to 0; Initialize turns an unset UpperBoundary into int.MaxValue.
        /// </summary>
        private int lowerBoundary;
        private int upperBoundary;
        private bool isRunning;
        #endregion

        #region Public events
        /// <summary>
        /// Occurs when the latest average value is outside the threshold
        /// </summary>
        public event EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> BoundryReached
        {
            add 
            { 
                // make sure that handlers get added and removed atomically so that two simultaneous
                // accesses don't step on each other and corrupt the event
                EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> oldEvent;
                EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> currentEvent = boundryReached;
                do
                {
                    oldEvent = currentEvent;
                    EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> newEvent =
                        (EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>>)Delegate.Combine(oldEvent, value);
                    // CompareExchange returns the field's prior value; if that differs from
                    // oldEvent, another thread changed the field, and the loop retries by
                    // combining into that newer delegate.
                    currentEvent = Interlocked.CompareExchange(ref boundryReached, newEvent, oldEvent);
                } while (currentEvent != oldEvent);
            }
            remove 
            {
                EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>>
                oldEvent;
                EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> currentEvent = boundryReached;
                do
                {
                    oldEvent = currentEvent;
                    EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>> newEvent =
                        (EventHandler<BoundaryReachedEventArgs<TBoundaryValueType>>)Delegate.Remove(oldEvent, value);
                    // Same retry loop as add; Delegate.Remove yields null once the last handler is
                    // gone, and OnBoundryReached then skips raising.
                    currentEvent = Interlocked.CompareExchange(ref boundryReached, newEvent, oldEvent);
                } while(currentEvent != oldEvent);
            }
        }
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="BoundaryMonitor&lt;TBoundaryValueType&gt;"/> class.
        /// </summary>
        /// <param name="samplesCount">Number of samples to take each time, if more than one sample is required to calculate
        /// the average value.</param>
        /// <param name="loadSampleImplementation">Function that returns the next sample value when it is invoked</param>
        /// <param name="samplesTransformImplementation">Function that transforms the sample value into an integer</param>
        /// <param name="initialSampleInterval">Initial IPeldevioReadOnlyTag update timer update interval, in ms.</param>
        /// <param name="timer">Timer that can be used to proxy for unit testing</param>
        protected BoundaryMonitor(int samplesCount, Func<TBoundaryValueType> loadSampleImplementation,
            Func<TBoundaryValueType, int> samplesTransformImplementation,
            int initialSampleInterval, IBoundaryMonitorTimer timer = null)
        {
            Assert.IsNotNull(loadSampleImplementation, "Failure of loadSampleImplmentation");
            Assert.IsNotNull(samplesTransformImplementation, "Failure of samplesTransformImplementation");
            
            // Zero means unset and falls back to 5000 ms; any other value is kept as given.
            this.latestSampleInterval = initialSampleInterval == 0 ? DEFAULT_SAMPLE_INTERVAL : initialSampleInterval; 
            this.sampleCount = samplesCount;
            // The argument is only an initial capacity; the window briefly reaches samplesCount +
            // 1 items before SamplingImplementation trims it.
            this.ValueHistory = new Queue<TBoundaryValueType>(samplesCount);
            this.loadSampleImplementation = loadSampleImplementation;
            this.samplesTransformImplementation = samplesTransformImplementation;
            // An injected timer is wired to the tick handler here, so Start will not create
            // another one.
            if(timer != null)
            {
                this.timer = timer;
                this.timer.TimerCallbackAction = TimerCallbackAction;
            }
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the sample count.
        /// </summary>
        public int SampleCount
        {
            get { return sampleCount; }
        }

        public int InsideBoundarySampleInterval
        {
            get
            {
                return insideBoundarySampleInterval;
            }
            set
            {
                insideBoundarySampleInterval = value;
            }
        }

        public int OutsideBoundarySampleInterval
        {
            get { return outsideBoundarySampleInterval; }
            set { outsideBoundarySampleInterval = value; }
        }

        public int LowerBoundary
        {
            get { return lowerBoundary; }
            set { lowerBoundary = value; }
        }

        public int UpperBoundary
        {
            get { return upperBoundary; }
            set { upperBoundary = value; }
        }

        public bool IsRunning
        {
            get { return isRunning; }
            private set { isRunning = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts the monitor.
        /// </summary>
        public void Start()
        {
            // Initialize runs before IsRunning is set, so defaults are in place before any tick is
            // processed.
            this.Initialize();

            if (this.timer == null)
            {
                // A period of -1 (Timeout.Infinite) makes the timer one-shot, and each tick
                // re-arms it, so the delay can change between samples.
                this.timer = new BoundaryMonitorTimerProxy(null, this.latestSampleInterval, -1); 
                this.timer.TimerCallbackAction = TimerCallbackAction;
            }

            this.IsRunning = true;
        }

        /// <summary>
        /// Stops the monitor.
        /// </summary>
        public void Stop()
        {
            // Clearing IsRunning makes ticks that start afterwards return at once; disposing and
            // nulling the timer means a later Start builds a fresh proxy.
            if(this.IsRunning)
            {
                this.IsRunning = false;
            }
            
            if (this.timer != null)
            {
                this.timer.Dispose();
            }

            this.timer = null;
        }

        /// <summary>
        /// Pauses the monitor from sampling.
        /// </summary>
        public void Pause()
        {
            // Setting both due time and period to infinite leaves the timer alive but unscheduled;
            // IsRunning stays true, so Resume can restart ticking.
            if (! this.IsRunning)
            {
                return;
            }

            // Copying the field to a local keeps the null check and the Change call on the same
            // instance if Stop clears the field concurrently.
            var t = this.timer;

            if(t == null)
            {
                return;
            }

            t.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Resumes the monitor to sampling.
        /// </summary>
        public void Resume()
        {
            var t = this.timer;

            if (t == null)
            {
                return;
            }

            // Schedules a single tick after the most recently chosen interval; after Stop the
            // timer is null and this returns without effect.
            t.Change(latestSampleInterval, Timeout.Infinite);
        }

        public void Dispose()
        {
            this.Stop();
            this.OnDispose();
        }

        /// <summary>
        /// Packages the values into event args and raises through OnBoundryReached, so an override
        /// of that method sees these events.
        /// </summary>
        public void FireBoundaryReached(TBoundaryValueType latestValue, double average, ThresholdBoundary thresholdBoundary)
        {
            var totalSample = new BoundaryReachedEventArgs<TBoundaryValueType>
            {
                LatestValue = latestValue,
                AverageValue = average,
                ThresholdBoundry = thresholdBoundary
            };

            this.OnBoundryReached(totalSample);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Initializes the monitor for sampling.
        /// </summary>
        protected virtual void Initialize()
        {
            // With UpperBoundary at int.MaxValue and LowerBoundary left at 0, every non-negative
            // transformed sample counts as inside.
            this.UpperBoundary = this.UpperBoundary != 0 ? this.UpperBoundary : int.MaxValue;
            this.InsideBoundarySampleInterval = this.InsideBoundarySampleInterval != 0 ? this.InsideBoundarySampleInterval : DEFAULT_SAMPLE_INTERVAL;
            this.OutsideBoundarySampleInterval = this.OutsideBoundarySampleInterval != 0 ? this.OutsideBoundarySampleInterval : DEFAULT_SAMPLE_INTERVAL;
        }

        /// <summary>
        /// Calls the loader directly, so the value read here does not enter ValueHistory.
        /// </summary>
        protected TBoundaryValueType ReadSample()
        {
            return this.loadSampleImplementation();
        }

        protected int TransformSampleValue(TBoundaryValueType value)
        {
            return this.samplesTransformImplementation(value);
        }

        #endregion

        #region Private methods
        private void TimerCallbackAction(object sender)
        {
            if (!this.IsRunning)
            {
                return;
            }

            this.SamplingImplementation();

            var t = this.timer;

            if(t == null)
            {
                return;
            }

            // Re-arms the one-shot timer with the interval SamplingImplementation just picked.
            t.Change(this.latestSampleInterval, Timeout.Infinite);
        }
        
        private void SamplingImplementation()
        {
            double average = default(double);

            var next = this.loadSampleImplementation();

            this.ValueHistory.Enqueue(next);

            // With SampleCount 3 and transformed samples 2, 4, 6, 8, the first three only fill the
            // window. The fourth makes Count 4, so 2 is dropped, and the average of 4, 6 and 8 is
            // 6. From then on every sample triggers an evaluation.
            if (this.ValueHistory.Count > this.SampleCount)
            {
                this.ValueHistory.Dequeue();

                average = this.ValueHistory.Average(this.samplesTransformImplementation);

                this.MonitorImplementation(next, average);
            }

            if (this.timer == null)
            {
                return;
            }

            // The next interval follows the latest sample alone, not the average, and is updated
            // even before the window is full.
            this.latestSampleInterval = this.BoundaryCalculateSampleRate(this.samplesTransformImplementation(next));
        }

        /// <summary>
        /// Called once per sample after the window is full, with the newest raw sample and the
        /// average of the last SampleCount transformed values.
        /// </summary>
        protected abstract void MonitorImplementation(TBoundaryValueType currentSampleValue, double mercurialAverage);

        #endregion

        #region Protected virtual methods
        protected virtual void OnDispose()
        {
        }

        protected virtual void OnBoundryReached(BoundaryReachedEventArgs<TBoundaryValueType> args)
        {
            // A local copy avoids invoking null if the last handler is removed between the check
            // and the call.
            var temp = this.boundryReached;

            if (temp == null)
            {
                return;
            }

            temp(this, args);
        }
        #endregion

        #region private implementation
        private int BoundaryCalculateSampleRate(int lastSample)
        {
            // Both boundaries are inclusive: with LowerBoundary 10 and UpperBoundary 20, a sample
            // of 20 keeps InsideBoundarySampleInterval and 21 switches to
            // OutsideBoundarySampleInterval.
            if (lastSample >= this.LowerBoundary && lastSample <= this.UpperBoundary)
            {
                return this.InsideBoundarySampleInterval;
            }

            return this.OutsideBoundarySampleInterval;
        }
        #endregion
    }
}
