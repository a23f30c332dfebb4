/*
 * Exposes a timer service as a tool: the constructor creates one instance, RegisterServices
 * publishes it as ITimerService before the base registration, and Stop disposes it before the base
 * stop runs.
 */
using Core.Api.Tools;
using System;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.TimerService
{
	public class TimerTool : ToolBase
	{
		private readonly ITimerService timerService;

		public TimerTool()
		{
			base.Name = ag.px(26487);
			this.timerService = new TimerService();
		}

		protected override void RegisterServices()
		{
			base.RegisterService<ITimerService>(this.timerService);
			base.RegisterServices();
		}

		protected override void Stop()
		{
			((IDisposable)this.timerService).Dispose();
			base.Stop();
		}
	}
}
