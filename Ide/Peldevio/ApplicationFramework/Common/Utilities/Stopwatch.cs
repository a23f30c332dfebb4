using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using log4net;
using Peldevio.ApplicationFramework.Measurement;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    using StringExtensions = System.StringExtensions;

    /// <summary>
    /// Very very simple stop watch used for getting timing values for performance timing.
    /// </summary>
    [DebuggerStepThrough]
    public class Stopwatch : IDisposable
    {
        /// <summary>
        /// The logger for the Stopwatch.  There is no need to make one once per object.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Stopwatch));
        /// <summary>
        /// Dictionary of clock times to keep track of
        /// </summary>
        private static Dictionary<string, long> clocks;

        /// <summary>
        /// Dictionary of cumulative clock times to keep track of
        /// </summary>
        private static Dictionary<string, long> sumClocks;

        /// <summary>
        /// Object to be used with the "lock" keyword to ensure that updates to the clock objects are thread-safe
        /// </summary>
        private static readonly object clockLock = new object();

        /// <summary>
        /// Dictionary of counters to keep track of
        /// </summary>
        private static Dictionary<string, int> counters;

        /// <summary>
        /// Object to be used with the "lock" keyword to ensure that updates to the counter objects are thread-safe
        /// </summary>
        private static readonly object counterLock = new object();

        /// <summary>
        /// X for Avg. Time Per X dev metric
        /// </summary>
        private string format;

        /// <summary>
        /// The timer to use to evaluate ballpark performance
        /// </summary>
        private System.Diagnostics.Stopwatch timer;

        /// <summary>
        /// The logging device for the Stopwatch.
        /// </summary>
        private ILog loggingDevice;

        /// <summary>
        /// Indicates whether to log some of the information to console and logfile
        /// </summary>
        private static bool silent = false;

        /// <summary>
        /// When using the Clock methods, this indicates which timer to use.
        /// </summary>
        private static int useClock = 0;

        /// <summary>
        /// Constructor that handles formatting when called by the "using" statement block.
        /// <example>
        /// <code>
        /// using (new Stopwatch(Log, "Builder to assembly - {0}ms"))
        /// {
        ///     Build(name, target, provider, parameters, outputs);
        /// }
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="format">X for Avg. Time Per X dev metric.</param>
        public Stopwatch(string format)
        {
            // Initialize is marked Conditional("DEBUG"), so in builds without DEBUG this call is
            // removed. Format, logger and timer then stay unset.
            Initialize(format);
        }

        /// <summary>Initializes a new instance of the <see cref="Stopwatch"/> class.</summary>
        /// <param name="loggingDevice">The logging device.</param>
        /// <param name="format">The format.</param>
        public Stopwatch(ILog loggingDevice, string format)
            : this(format)
        {
            // This runs after this(format), so a caller-supplied logger replaces the class logger
            // assigned in Initialize. Passing null leaves no logger.
            this.loggingDevice = loggingDevice;
        }

        /// <summary>
        /// Sets up the format, the logging device and the timer and starts timing.
        /// </summary>
        /// <param name="format">X for Avg. Time Per X dev metric.</param>
        [Conditional("DEBUG")]
        private void Initialize(string format)
        {
            this.format = format;
            loggingDevice = log;
            // UseClock is static, so starting any Stopwatch sets the shared clock index back to 0
            // for every caller.
            UseClock = 0;
            // Debug.IndentSize is process-wide, so this affects all Debug output, not just this
            // timer.
            Debug.IndentSize = 2;
            timer = new System.Diagnostics.Stopwatch();
            timer.Start();
        }

        /// <summary>
        /// Gets or sets a value indicating whether [silent].
        /// </summary>
        /// <value><c>true</c> if [silent]; otherwise, <c>false</c>.</value>
        public static bool Silent
        {
            get { return silent; }
            set { silent = value; }
        }

        /// <summary>
        /// Gets or sets the index of the use clock.
        /// </summary>
        /// <value>The index of the use clock.</value>
        public static int UseClock { get => useClock; set => useClock = value; }
        /// <summary>
        /// Spans whatever modifications we make for performance, if any
        /// Please keep it v. simple.  It's just a rough overall estimate, to show relative changes.
        /// </summary>
        [Conditional("DEBUG")]
        protected virtual void Dispose()
        {
            string strLine;
            timer.Stop();
            try
            {
                string time;
                // Below one whole millisecond, the time is shown as a fraction computed from raw
                // ticks. For example, with Frequency 10,000,000 there are 10,000 ticks per ms, so
                // 2,500 ticks gives "0.25".
                if (timer.ElapsedMilliseconds == 0)
                {
                    time = StringExtensions.InvariantFormat(
                        "{0}", ((double)(timer.ElapsedTicks) /
                                (System.Diagnostics.Stopwatch.Frequency / 1000)));
                    strLine = StringExtensions.InvariantFormat(format, time);
                }
                else
                {
                    // From one millisecond up, only whole milliseconds are shown and the fraction
                    // is dropped.
                    time = StringExtensions.InvariantFormat(
                        "{0}", timer.ElapsedMilliseconds);

                    strLine = StringExtensions.InvariantFormat(format, time);
                }
            }
            catch (Exception ex)
            {
                // A format string with bad placeholders ends up here. The exception text is then
                // sent and logged in place of the timing line.
                loggingDevice.Error("StopWatch format string dev error!", ex);
                strLine = ex.ToString();
            }

            // The line is always sent here, whether or not a logger is set.
            StopWatchCF.Send(strLine);
            // Debug output is used only when there is no logger and a debugger is attached.
            if (null != loggingDevice)
                loggingDevice.Info(strLine);
            else
                if (Debugger.IsAttached)
                Debug.WriteLine(strLine);
        }

        /// <summary>
        /// Start the clock using the passed in name as the key.
        /// </summary>
        /// <param name="clockName">name of the clock to start</param>
        [Conditional("DEBUG")]
        public static void StartClock(string clockName)
        {
            lock (clockLock)
            {
                if (null == clocks)
                    clocks = new Dictionary<string, long>();

                if (clocks.ContainsKey(clockName))
                {
                    // Restarting a running clock overwrites its start time. The earlier interval
                    // is lost and nothing is added to the sum.
                    clocks[clockName] = DateTime.Now.Ticks;
                    return;
                }

                // DateTime.Now ticks are 100 ns wall-clock units, so a change of the system clock
                // alters the measured interval.
                clocks.Add(clockName, DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Stop the clock using the passed in name as the key.
        /// </summary>
        /// <param name="clockName">name of the clock to stop</param>
        [Conditional("DEBUG")]
        public static void StopClock(string clockName)
        {
            StopClock(clockName, false);
        }

        /// <summary>
        /// Stop the clock using the passed in name as the key.
        /// </summary>
        /// <param name="clockName">name of the clock to stop</param>
        /// <param name="quiet">if true, do not display anything; if false, display the clock time if not silent</param>
        [Conditional("DEBUG")]
        public static void StopClock(string clockName, bool quiet)
        {
            lock (clockLock)
            {
                // Stopping a clock that was never started, or was already stopped, does nothing,
                // whether or not Silent is set.
                if (clocks == null || !clocks.ContainsKey(clockName))
                {
                    if (Silent)
                        return;

                    return;
                }

                long start = clocks[clockName];
                // The start entry is removed, so each StartClock pairs with exactly one StopClock.
                clocks.Remove(clockName);

                DateTime now = DateTime.Now;
                // The interval is in 100 ns ticks; for example, 15,000,000 ticks is 1.5 s.
                long clockTime = now.Ticks - start;

                // This is called while clockLock is held. AddAndIncrementClock takes no lock of
                // its own.
                AddAndIncrementClock(clockName, clockTime);

                if (Silent || quiet)
                    return;
                TimeSpan time = new TimeSpan(clockTime);
            } // End of Lock
        }

        /// <summary>
        /// Adds the clock to the consolidated clocks.
        /// </summary>
        /// <param name="clockName">Name of the clock.</param>
        /// <param name="clockTime">The clock time.</param>
        private static void AddAndIncrementClock(string clockName, long clockTime)
        {
            // Callers must hold clockLock, because sumClocks is shared static state.
            if (null == sumClocks)
                sumClocks = new Dictionary<string, long>();

            if (sumClocks.ContainsKey(clockName))
            {
                sumClocks[clockName] += clockTime;
            }
            else
            {
                sumClocks.Add(clockName, clockTime);
            }
        }
        
        /// <summary>
        /// Summarizes the clock.
        /// </summary>
        /// <param name="clockName">Name of the clock.</param>
        [Conditional("DEBUG")]
        public static void SummarizeClock(string clockName)
        {
            SummarizeClock(clockName, false);
        }

        
        /// <summary>
        /// Summarizes the clock.
        /// </summary>
        /// <param name="clockName">Name of the clock.</param>
        /// <param name="reset">If true the clock will be reset.</param>
        [Conditional("DEBUG")]
        public static void SummarizeClock(string clockName, bool reset)
        {
            lock (clockLock)
            {
                if (null != sumClocks && sumClocks.ContainsKey(clockName))
                {
                    if (Silent)
                        return;

                    TimeSpan time = new TimeSpan(sumClocks[clockName]);
                }
            } // End of Lock

            // The reset happens after the lock is released. ResetClock takes clockLock itself.
            if (reset)
                ResetClock(clockName);
        }

        /// <summary>
        /// Resets the clocks.
        /// </summary>
        /// <param name="clockName">Name of the clock.</param>
        public static void ResetClock(string clockName)
        {
            lock (clockLock)
            {
                if (null != sumClocks && sumClocks.ContainsKey(clockName))
                {
                    // The key is kept with a value of zero, so later summaries still find this
                    // clock.
                    sumClocks[clockName] = 0;
                }
            } // End of Lock
        }

        /// <summary>
        /// Formats the time span for display.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <returns>System.String.</returns>
        private static string ReadTimeSpan(TimeSpan timeSpan)
        {
            // Hours are not shown, so 1:05:03 becomes "5:03 m:ss". A time of 2.045 s becomes "2.45
            // ss.msms", because milliseconds use at least two digits.
            if (timeSpan.Minutes > 0)
            {
                return StringExtensions.InvariantFormat("{0}:{1:00} m:ss", timeSpan.Minutes, timeSpan.Seconds);
            }
            if (timeSpan.Seconds > 0)
            {
                return StringExtensions.InvariantFormat("{0}.{1} ss.msms",
                    timeSpan.Seconds, timeSpan.Milliseconds.ToString("00", CultureInfo.InvariantCulture));
            }

            return StringExtensions.InvariantFormat("{0}ms",
                timeSpan.Milliseconds);
        }

        /// <summary>
        /// Increments the counter with the specified counter name.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        [Conditional("DEBUG")]
        public static void IncrementCounter(string counterName)
        {
            lock (counterLock)
            {
                if (null == counters)
                    counters = new Dictionary<string, int>();

                if (counters.ContainsKey(counterName))
                {
                    counters[counterName]++;
                    return;
                }

                // The first increment of a new name starts the counter at 1.
                counters.Add(counterName, 1);
            } // End of Lock
        }

        /// <summary>
        /// Reads the and reset counter.
        /// </summary>
        /// <param name="counterName">Name of the counter.</param>
        [Conditional("DEBUG")]
        public static void ReadAndResetCounter(string counterName)
        {
            lock (counterLock)
            {
                if ((null != counters) && (counters.ContainsKey(counterName)))
                {
                    int count = counters[counterName];
                    // The counter key is kept with a value of zero, not removed.
                    counters[counterName] = 0;
                }
            } // End of Lock
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // This stops the timer and reports the timing, then suppresses finalization for the object.
            Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
