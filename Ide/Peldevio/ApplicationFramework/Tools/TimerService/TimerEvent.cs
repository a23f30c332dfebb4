/*
 * Fires timer events from a WPF DispatcherTimer: StartTimer attaches the tick handler and starts
 * the timer, StopTimer stops it and detaches the handler, and DeleteTimer stops it and then drops
 * it. On each tick, if any handlers are attached, the Toggle flag is updated and the handlers get
 * the interval in milliseconds together with that flag.
 */
using System;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TimerService;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
	public class TimerEvent : TimerEventCF
	{
		private class ToggleTimer
		{
			public readonly DispatcherTimer Timer;

			public bool Toggle;

			public ToggleTimer(int milliSeconds)
			{
				this.Timer = new DispatcherTimer();
				this.Timer.Interval = TimeSpan.FromMilliseconds((double)milliSeconds);
			}
		}

		private TimerEvent.ToggleTimer toggleTimer;

		public TimerEvent(int milliSeconds)
		{
			this.toggleTimer = new TimerEvent.ToggleTimer(milliSeconds);
		}

		protected override void StartTimer()
		{
			// The IsEnabled check stops a second start from attaching the tick handler twice,
			// which would make each tick fire twice.
			if (this.toggleTimer != null && !this.toggleTimer.Timer.IsEnabled)
			{
				this.toggleTimer.Timer.Tick += this.OnTimerTick;
				this.toggleTimer.Timer.Start();
			}
		}

		protected override void StopTimer()
		{
			if (this.toggleTimer != null)
			{
				this.toggleTimer.Timer.Stop();
				this.toggleTimer.Timer.Tick -= this.OnTimerTick;
			}
		}

		protected override void DeleteTimer()
		{
			if (this.toggleTimer != null)
			{
				this.StopTimer();
				this.toggleTimer = null;
			}
		}

		protected override void OnTimerTick(object sender, EventArgs e)
		{
			if (this.m_Events != null)
			{
				this.toggleTimer.Toggle = ((this.toggleTimer.Toggle ? 1 : 0) == aj.qb(1));
				this.m_Events(Convert.ToInt32(this.toggleTimer.Timer.Interval.TotalMilliseconds), this.toggleTimer.Toggle);
			}
		}
	}
}
