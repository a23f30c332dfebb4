using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using log4net;
using Peldevio.ApplicationFramework.Measurement;

namespace Core.Utilities.Measurement
{
	/// <summary>
	/// This class contains a series of methods useful for tracing.
	/// It wraps around the system Stopwatch class (that's a mouthful).
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "Stopwatch")]
	[DebuggerStepThrough]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
	internal class Stopwatch : IDisposable
	{
		/// <summary>
		/// The logger used when no other logger is supplied.
		/// </summary>
		private static readonly ILog sDefaultLogger = LogManager.GetLogger(typeof(Stopwatch));

		// ReSharper disable once UnusedParameter.Local
		[SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "format")]
		public Stopwatch(string format)
		{
			this.Initialize(format);
		}

		/// <summary>
		/// Only the logger is set here; the format and inner stopwatch are set by Initialize, which
		/// the other constructor calls first, and it is dropped outside DEBUG builds.
		/// </summary>
		public Stopwatch(ILog logger, string format)
			: this(format)
		{
			this.mLogger = logger;
		}

		// ReSharper disable once RedundantAssignment
		[Conditional("DEBUG")]
		private void Initialize(string format)
		{
			// This runs before the two-argument constructor sets its logger, so that logger
			// replaces the default set below.
			this.mFormat = format;
			System.Diagnostics.Debug.IndentSize = 2;
			UseClock = 0;
			// Dispose calls Stop on this field, so it must be created before the instance is
			// disposed.
			this.mStopwatch = new System.Diagnostics.Stopwatch();
			this.mLogger = sDefaultLogger;
			this.mStopwatch.Start();
		}

		private static bool sSilent;

		public static bool Silent
		{
			// ReSharper disable once UnusedMember.Global
			get => sSilent;
			set => sSilent = value;
		}

		private static int sUseClock;

		public static int UseClock
		{
			get => sUseClock;
			set => sUseClock = value;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		[Conditional("DEBUG")]
		protected virtual void Dispose()
		{
			string logLine;

			this.mStopwatch.Stop();

			try
			{
				string mark;

				// Runs under a millisecond report 0, so the tick count is turned into fractional
				// milliseconds instead; at a frequency of 10,000,000, 5,000 ticks give 0.5.
				if (this.mStopwatch.ElapsedMilliseconds == 0)
				{
					mark = "{0}".InvariantFormat(this.mStopwatch.ElapsedTicks / (double)(System.Diagnostics.Stopwatch.Frequency / 1000));
				}
				else
				{
					mark = "{0}".InvariantFormat(this.mStopwatch.ElapsedMilliseconds);
				}

				// mFormat takes the elapsed milliseconds as its {0} argument; a bad format lands
				// in the catch and the exception text is logged instead.
				logLine = this.mFormat.InvariantFormat(mark);
			}
			catch (Exception x)
			{
                // This call is not null-guarded, unlike the Info call below, so a null logger
                // throws from inside the catch.
                this.mLogger.Error(".Dispose", x);
				logLine = x.ToString();
			}

			// Runs after the try, so a line goes out even when formatting failed.
			StopWatchCF.Send(logLine);
			this.mLogger?.Info(logLine);

			if (this.mLogger == null)
			{
				if (System.Diagnostics.Debugger.IsAttached) { }
			}
		}

		[Conditional("DEBUG")]
		public static void StartClock(string description)
		{
			lock (sLock)
			{
				if (sClocks == null)
				{
					sClocks = new Dictionary<string, long>();
				}

				// Starting a clock that is already running restarts it, and the earlier start time
				// is lost.
				if (sClocks.ContainsKey(description))
				{
					if (Silent) { }

					sClocks[description] = DateTime.Now.Ticks;
					return;
				}

				sClocks.Add(description, DateTime.Now.Ticks);
			}
		}

		[Conditional("DEBUG")]
		public static void StopClock(string description)
		{
			StopClock(description, false);
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="System.TimeSpan")]
		[Conditional("DEBUG")]
		public static void StopClock(string description, bool silent)
		{
			long totalTime;
			lock (sLock)
			{
				// Stopping an unknown or never-started clock does nothing.
				if ((sClocks == null) || !sClocks.ContainsKey(description))
				{
                    if (Silent) { }

					return;
				}

				long startTime = sClocks[description];

				DateTime stopTime = DateTime.Now;
				// DateTime ticks are 100 ns, so 10,000,000 equals one second; wall-clock changes
				// affect the result.
				totalTime = stopTime.Ticks - startTime;

				// Removing the entry lets the same description be started again; the elapsed time
				// goes into the running total.
				sClocks.Remove(description);

				IncrementNamedTimer(description, totalTime);
			}

			if (Silent || silent)
			{
				return;
			}
			TimeSpan time = new TimeSpan(totalTime);
		}

		// ReSharper disable once RedundantAssignment
		private static void IncrementNamedTimer(string description, long totalTime)
		{
			string logLine;

			if (sFinalTimes == null)
			{
				sFinalTimes = new Dictionary<string, long>();
			}

			if (sFinalTimes.ContainsKey(description))
			{
				logLine = description;
				// Totals build up across start/stop pairs; 3 runs of 2 ms give 6 ms until
				// ResetClock.
				sFinalTimes[logLine] = sFinalTimes[logLine] + totalTime;
			}
			else
			{
				sFinalTimes.Add(description, totalTime);
			}
		}

		[Conditional("DEBUG")]
		public static void SummarizeClock(string description)
		{
			SummarizeClock(description, false);
		}

		[SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId="System.TimeSpan")]
		[Conditional("DEBUG")]
		public static void SummarizeClock(string description, bool isLast)
		{
			lock (sLock)
			{
				if (sFinalTimes != null && sFinalTimes.ContainsKey(description))
				{
					if (Silent)
					{
						return;
					}

					new TimeSpan(sFinalTimes[description]);
				}
			}

			if (isLast)
			{
				// Reset happens outside the lock, so another thread may add to the total in
				// between.
				ResetClock(description);
			}
		}

		// ReSharper disable once UnusedMember.Global
		public static void ResetClock(string description)
		{
			lock (sLock)
			{
				if (sFinalTimes != null && sFinalTimes.ContainsKey(description))
				{
					// The key is kept with a zero total rather than removed.
					sFinalTimes[description] = 0;
				}
			}
		}

		// ReSharper disable once UnusedMember.Local
		// ReSharper disable once UnusedMethodReturnValue.Local
		private static string RenderTimeSpan(TimeSpan span)
		{
// ReSharper disable ConditionIsAlwaysTrueOrFalse
			if (span.Minutes > 0)
			{
				return "{0}m {1}s".InvariantFormat(span.Minutes, span.Seconds);
			}

			if (span.Seconds > 0)
			{
				return "{0}s {1}ms".InvariantFormat(span.Seconds, span.Milliseconds.ToString("000", CultureInfo.InvariantCulture));
			}

			return "{0}ms".InvariantFormat(span.Milliseconds);
// ReSharper restore ConditionIsAlwaysTrueOrFalse
		}

		[Conditional("DEBUG")]
		public static void IncrementCounter(string counter)
		{
			lock (sCounterLock)
			{
				if (sCounterCollector == null)
				{
					sCounterCollector = new Dictionary<string, int>();
				}

				// A counter name seen for the first time starts at 1.
				if (sCounterCollector.ContainsKey(counter))
				{
                    sCounterCollector[counter] = sCounterCollector[counter] + 1;
				}
				else
				{
					sCounterCollector.Add(counter, 1);
				}
			}
		}

		[Conditional("DEBUG")]
		public static void ReadAndResetCounter(string counter)
		{
			lock (sCounterLock)
			{
				if (sCounterCollector == null)
				{
					return;
				}

				if (!sCounterCollector.ContainsKey(counter))
				{
					return;
				}

                // ReSharper disable once UnusedVariable
                int count = sCounterCollector[counter];

                // The key is kept with a count of 0, so a later increment gives 1.
                sCounterCollector[counter] = 0;
			}

            if (Silent) { }
		}

		[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly")]
		void IDisposable.Dispose()
		{
			// The timing output comes from the DEBUG-only Dispose, called here.
			this.Dispose();
			GC.SuppressFinalize(this);
		}

        /// <summary>
        /// The object used to cause exclusive access when updating the clock dictionaries.
        /// </summary>
        private static readonly object sLock = new object();

        private static Dictionary<string, long> sClocks;

        private static Dictionary<string, long> sFinalTimes;

        private static Dictionary<string, int> sCounterCollector;

        /// <summary>
        /// Counters use their own lock, so they never wait on the clock lock.
        /// </summary>
        private static readonly object sCounterLock;

        private string mFormat;

		private System.Diagnostics.Stopwatch mStopwatch;

        private ILog mLogger;

		static Stopwatch()
		{
		    sCounterLock = new object();
		}
	}
}
