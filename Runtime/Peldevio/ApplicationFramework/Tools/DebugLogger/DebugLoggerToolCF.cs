/*
 * Hosts the debug logger service as a tool. It creates its own DebugLoggerServiceCF and registers
 * it as IDebugLoggerService. When the tool runs outside design mode, it asks the service to raise
 * its status event so that listeners pick up the current logger state.
 */
using System.Diagnostics.CodeAnalysis;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DebugLogger
{
	/// <summary>
	/// The tool that provides the debug log.
	/// </summary>
	public class DebugLoggerToolCF : ToolBase
	{
		private readonly IDebugLoggerService debugLoggerService;

		public DebugLoggerToolCF()
		{
			Name = "DebugLoggerTool";
			// Uses the default constructor, which resolves its dependencies from
			// ServiceContainerCF.
			debugLoggerService = new DebugLoggerServiceCF();
		}

		protected override void RegisterServices()
		{
			RegisterService<IDebugLoggerService>(debugLoggerService);
			base.RegisterServices();
		}

		protected override void Run()
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
			{
				// Skipped in the designer, where no runtime listeners need the status.
				debugLoggerService.UpdateStatus();
			}
			base.Run();
		}
	}
}
