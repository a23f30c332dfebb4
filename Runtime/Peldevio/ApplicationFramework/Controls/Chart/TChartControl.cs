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
				EventHandler eventHandler = this.invalidating;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.invalidating, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler eventHandler = this.invalidating;
				EventHandler eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.invalidating, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		public override void DoInvalidate()
		{
			this.OnInvalidating();
			base.DoInvalidate();
		}

		private void OnInvalidating()
		{
			if (this.invalidating != null)
			{
				this.invalidating(this, EventArgs.Empty);
			}
		}
	}
}
