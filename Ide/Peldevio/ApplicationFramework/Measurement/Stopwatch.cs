using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using log4net;

namespace Peldevio.ApplicationFramework.Measurement
{
    /// <summary>
    /// Tool to log the performance while using statements.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Stopwatch")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
    [DebuggerStepThrough]
    public class Stopwatch : IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the Stopwatch class.
        /// </summary>
        /// <param name="format">format text.</param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "format")]
        public Stopwatch(string format)
        {
            Save(format);
        }

        /// <summary>
        /// Initializes a new instance of the Stopwatch class.
        /// </summary>
        /// <param name="loggingDevice"><see cref="log4net.ILog"/> whose Info method will be used to send log messages.</param>
        /// <param name="format">format text.</param>
        public Stopwatch(log4net.ILog loggingDevice, string format)
            : this(format)
        {
            // The ILog passed in here is the one used for Info and Error output in Dispose.
            logger = loggingDevice;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether clock and counter output should be suppressed.
        /// </summary>
        /// <value>
        /// The default value is set to false.
        /// </value>
        public static bool Silent
        {
            // Static, so this flag is shared by every clock and counter in the process.
            get { return silent; }
            set { silent = value; }
        }

        /// <summary>
        /// Gets or sets which of the clock types should be used.
        /// </summary>
        public static int UseClock
        {
            get { return clockType; }
            set { clockType = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores the message format and starts the underlying stopwatch.
        /// </summary>
        /// <param name="format">Message format.</param>
        [Conditional("DEBUG")]
        private void Save(string format)
        {
            // Conditional on DEBUG, so in other builds the call and all of these assignments
            // vanish.
            messageFormat = format;
            // Assigning UseClock is static, so it resets the choice for every instance, not just
            // this one.
            UseClock = 0;
            stopWatch = new System.Diagnostics.Stopwatch();
            Debug.IndentSize = 2;
            stopWatch.Start();
            // The class's own static logger; the constructor taking an ILog replaces it afterwards.
            logger = log;
        }

        /// <summary>
        /// Called to record the total time that the stopwatch has been running.
        /// The custom message is formatted with the elapsed time.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [Conditional("DEBUG")]
        protected virtual void Dispose()
        {
            // Conditional on DEBUG, so in other builds this method does nothing. It is a separate
            // method from IDisposable.Dispose, which calls it and then suppresses finalization.
            string elapsed = null;
            string highResolutionTotal = null;
            stopWatch.Stop();
            try
            {
                var ms = stopWatch.ElapsedMilliseconds;
                // Below one millisecond the whole-ms count reads 0, so the raw ticks are used to
                // get a fraction instead.
                if (ms == 0)
                {
                    // Frequency / 1000 is integer division, giving ticks per millisecond. With
                    // Frequency 10,000,000 the divisor is 10,000, so 5,000 ticks shows as 0.5.
                    highResolutionTotal = "{0}".InvariantFormat(
                        (double)stopWatch.ElapsedTicks
                        / (System.Diagnostics.Stopwatch.Frequency / 1000));
                    elapsed = messageFormat.InvariantFormat(highResolutionTotal);
                }
                else
                {
                    var millisecondTotal = "{0}".InvariantFormat(stopWatch.ElapsedMilliseconds);
                    elapsed = messageFormat.InvariantFormat(millisecondTotal);
                }
            }
            catch (Exception x)
            {
                // If formatting fails, the exception text becomes the message that is sent and
                // logged, so the measurement still produces output.
                logger.Error("Stopwatch measurement failed.", x);
                elapsed = x.ToString();
            }

            // The message is sent here before the logger null check, so it goes out whether or not
            // a logger is set.
            StopWatchCF.Send(elapsed);
            if (logger != null)
            {
                logger.Info(elapsed);
            } // endif logger !=null

            if (logger == null)
            {
                bool foo = Debugger.IsAttached;
            }
        }

        /// <summary>
        /// Start a dictionary clock which can be stopped in another threadandwhose time is available to all.
        /// The dictionary clock is keyed by the clockName.
        /// There is both a start and an stop so that the resolution of the code can be checked and so that 
        /// multiple identical clocknames can be used.
        /// </summary>
        /// <param name="clockName">clockName to start.</param>
        [Conditional("DEBUG")]
        public static void StartClock(string clockName)
        {
            // Every clock and total is static and shared across threads. All reads and writes of
            // clocks and totals take lockMonitorClocks.
            lock (lockMonitorClocks)
            {
                if (clocks == null)
                {
                    clocks = new Dictionary<string, long>();
                }

                // Starting a clock that is already running replaces its start time. The earlier
                // start is dropped and never added to the total.
                if (clocks.ContainsKey(clockName))
                {
                    bool foo = Silent;
                    clocks[clockName] = DateTime.Now.Ticks;
                }
                else
                {
                    clocks.Add(clockName, DateTime.Now.Ticks);
                }
            }
        }

        /// <summary>
        /// Stop a dictionary clock which was started in another thread to total its time for all.
        /// The dictionary clock is keyed by the clockName.
        /// </summary>
        /// <param name="clockName">clock to locate.</param>
        [Conditional("DEBUG")]
        public static void StopClock(string clockName)
        {
            StopClock(clockName, false);
        }

        /// <summary>
        /// Stop a dictionary clock which was started in another thread to total its time for all.
        /// The dictionary clock is keyed by the clockName.
        /// </summary>
        /// <param name="clockName">clock to locate.</param>
        /// <param name="quiet">suppress printing when stopped.</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.TimeSpan")]
        [Conditional("DEBUG")]
        public static void StopClock(string clockName, bool quiet)
        {
            lock (lockMonitorClocks)
            {
                // Stopping a clock that was never started, or was already stopped, does nothing
                // and adds nothing to the totals.
                if (clocks == null || !clocks.ContainsKey(clockName))
                {
                    bool x = Silent;
                    return;
                }

                long etime = clocks[clockName];
                // Removing the start time means each start is paired with at most one stop.
                clocks.Remove(clockName);
                var now = DateTime.Now;

                // The interval comes from wall-clock DateTime ticks (100 ns each), not the
                // high-resolution timer, so a change to the system clock shifts it.
                var elapsedTicks = now.Ticks - etime;
                // Ticks are added to the total before the Silent and quiet check, so the total
                // grows even when output is suppressed.
                AccumulateClockTicks(clockName, elapsedTicks);
                if (Silent || quiet)
                {
                    return;
                }

                TimeSpan xLocalElapsed = new TimeSpan(elapsedTicks);
            }
        }

        /// <summary>
        /// Accumulate clock ticks in a static dictionary which will be used
        /// to total the time of each clock.
        /// </summary>
        /// <param name="clockName">clockName.</param>
        /// <param name="elapsedTicks">elapsed ticks.</param>
        private static void AccumulateClockTicks(string clockName, long elapsedTicks)
        {
            // This method takes no lock itself. Callers must hold lockMonitorClocks, as StopClock
            // does.
            if (totals == null)
            {
                totals = new Dictionary<string, long>();
            }

            bool keyIsPresent = totals.ContainsKey(clockName);
            if (keyIsPresent)
            {
                // Totals are sums in DateTime ticks. For example, two stops of 10,000 ticks each
                // leave 20,000, which is 2 ms.
                totals[clockName] = totals[clockName] + elapsedTicks;
                return;
            }

            totals.Add(clockName, elapsedTicks);
        }

        /// <summary>
        /// Summarize a dictionary clock which was started and stopped in another thread to total its time for all.
        /// Print the totals.  The dictionary clock is keyed by the clockName.
        /// </summary>
        /// <param name="clockName">clock to locate.</param>
        [Conditional("DEBUG")]
        public static void SummarizeClock(string clockName)
        {
            SummarizeClock(clockName, false);
        }

        /// <summary>
        /// Summarize a dictionary clock which was started and stopped in another thread to total its time for all.
        /// Print the totals.  The dictionary clock is keyed by the clockName.
        /// </summary>
        /// <param name="clockName">clock to locate.</param>
        /// <param name="reset">should the clock be reset afterward.</param>
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.TimeSpan")]
        [Conditional("DEBUG")]
        public static void SummarizeClock(string clockName, bool reset)
        {
            lock (lockMonitorClocks)
            {
                if (totals != null && totals.ContainsKey(clockName))
                {
                    if (Silent)
                    {
                        return;
                    }

                    TimeSpan xLocalTicks = new TimeSpan(totals[clockName]);
                }
            }

            // The reset happens outside the lock and runs even when the clock has no total.
            // ResetClock ignores unknown names.
            if (reset)
            {
                ResetClock(clockName);
            }
        }

        /// <summary>
        /// Reset a dictionary clock which was started and stopped in another thread to total its time for all.
        /// Printing of the totals has no affect.
        /// The dictionary clock is keyed by the clockName.
        /// </summary>
        /// <param name="clockName">clock to reset.</param>
        public static void ResetClock(string clockName)
        {
            lock (lockMonitorClocks)
            {
                // The total is set to zero rather than removed, so the key stays and
                // SummarizeClock still finds it.
                if (totals != null && totals.ContainsKey(clockName))
                {
                    totals[clockName] = 0;
                }
            }
        }

        /// <summary>
        /// Format a TimeSpan object for output.
        /// </summary>
        /// <param name="span">The <see cref="TimeSpan"/>.</param>
        /// <returns>Formatted version of the passed in <paramref name="span"/>.</returns>
        private static string initSpan(TimeSpan span)
        {
            // The output picks one scale: minutes, then seconds, then milliseconds. For example,
            // 250 ms gives "250 Ms".
            if (span.Minutes > 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", span.Minutes, span.Seconds);
            }

            if (span.Seconds > 0)
            {
                return string.Format(CultureInfo.InvariantCulture,
                               "{0}.{1} Seconds",
                               span.Seconds,
                               span.Milliseconds.ToString("0000", CultureInfo.InvariantCulture));
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} Ms", span.Milliseconds);
        }

        /// <summary>
        /// Increment a named counter in a dictionary.
        /// </summary>
        /// <param name="counterName">key.</param>
        [Conditional("DEBUG")]
        public static void IncrementCounter(string counterName)
        {
            // Counters use their own lock, separate from the clocks, so counting never waits on
            // clock work.
            lock (counterLock)
            {
                if (counters == null)
                {
                    counters = new Dictionary<string, int>();
                }

                // The first increment creates the counter at 1, so a missing counter and a counter
                // at zero are different states.
                if (!counters.ContainsKey(counterName))
                {
                    counters.Add(counterName, 1);
                }
                else
                {
                    int count = counters[counterName] + 1;
                    counters[counterName] = count;
                }
            }
        }

        /// <summary>
        /// Read a named counter in a dictionary and reset it to zero.
        /// </summary>
        /// <param name="counterName">Counter to read.</param>
        [Conditional("DEBUG")]
        public static void ReadAndResetCounter(string counterName)
        {
            lock (counterLock)
            {
                if (counters != null && counters.ContainsKey(counterName))
                {
                    // We do this just to freeze it in time before posibly
                    // writting anything
                    int x = counters[counterName];
                    // The value is set to zero rather than removed, so the next increment
                    // continues from 0 on the existing key.
                    counters[counterName] = 0;
                }

                switch (Silent)
                {
                    case false:
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region ** implementation **

        #region Static Fields

        /// <summary>
        /// One static logger is shared by all instances. Save assigns it to the instance logger.
        /// </summary>
        private static readonly log4net.ILog log = LogManager.GetLogger(typeof(Stopwatch));

        private static Dictionary<string, long> clocks;

        private static Dictionary<string, long> totals;

        private static readonly object lockMonitorClocks = new object();

        private static Dictionary<string, int> counters;

        private static readonly object counterLock = new object();

        #endregion

        #region Fields

        private string messageFormat;

        private System.Diagnostics.Stopwatch stopWatch;

        private log4net.ILog logger;

        private static bool silent;

        private static int clockType;

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Records the elapsed time and suppresses finalization of this <see cref="Stopwatch"/>.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
        void IDisposable.Dispose()
        {
            // The timing output comes from the protected Dispose, called here.
            Dispose();
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion
    }
}
