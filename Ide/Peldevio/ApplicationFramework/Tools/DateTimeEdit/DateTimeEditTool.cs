/*
 * Exposes a date-time edit service as a tool: the constructor creates one service instance,
 * RegisterServices publishes it under its interface before the base registration, Run starts it,
 * and Stop disposes it.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Core.Api.Tools;
using System;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
	[DependentUpon(new Type[]
	{
		typeof(MessageBoxTool)
	})]
	public class DateTimeEditTool : ToolBase
	{
		private readonly Peldevio.ApplicationFramework.Interfaces.IDateTimeEditService dateTimeEditService;

		public DateTimeEditTool()
		{
			base.Name = ag.px(26372);
			this.dateTimeEditService = new DateTimeServiceCF();
		}

		protected override void RegisterServices()
		{
			base.RegisterService<Peldevio.ApplicationFramework.Interfaces.IDateTimeEditService>(this.dateTimeEditService);
			base.RegisterServices();
		}

		protected override void Run()
		{
			base.Run();
			// The service starts only after base.Run has returned, so the base tool's run steps
			// always come first.
			this.dateTimeEditService.Run();
		}

		protected override void Stop()
		{
			((IDisposable)this.dateTimeEditService).Dispose();
			base.Stop();
		}
	}
}
