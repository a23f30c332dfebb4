/*
 * Extends the Pocket TeeChart control with an Invalidating event that fires each time DoInvalidate
 * runs, before the base invalidation.
 */
using System;
using System.Threading;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
	public class TChartControl : Steema.TeeChart.Pocket.TChart
	{
		private EventHandler invalidating;

		public event EventHandler Invalidating
		{
			add
			{
				// Lock-free subscribe: the loop combines onto the latest delegate and retries
				// until CompareExchange confirms that no other thread replaced it in between.
				EventHandler eventHandler = this.invalidating;
				EventHandler snapshot;
				do
				{
					snapshot = eventHandler;
					EventHandler combinedHandler = (EventHandler)Delegate.Combine(snapshot, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.invalidating, combinedHandler, snapshot);
				}
				while (eventHandler != snapshot);
			}
			remove
			{
				// Uses the same retry loop as add, removing the handler instead of combining it.
				EventHandler eventHandler = this.invalidating;
				EventHandler snapshot;
				do
				{
					snapshot = eventHandler;
					EventHandler remainingHandler = (EventHandler)Delegate.Remove(snapshot, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.invalidating, remainingHandler, snapshot);
				}
				while (eventHandler != snapshot);
			}
		}

		public override void DoInvalidate()
		{
			// Subscribers are notified before the base invalidation proceeds.
			this.OnInvalidating();
			base.DoInvalidate();
		}

		private void OnInvalidating()
		{
			// With no subscribers, nothing is raised.
			if (this.invalidating != null)
			{
				this.invalidating(this, EventArgs.Empty);
			}
		}
	}
}
