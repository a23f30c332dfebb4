/*
 * Registers the IDE message box service when this tool's services are set up. One
 * MessageBoxServiceIde instance replaces the IMessageBoxServiceCF and IMessageBoxService
 * registrations and is newly registered as IMessageBoxServiceIde, so all three resolve to the same
 * object. That same object is also handed to the lazily registered ErrorReporterService.
 */
namespace Peldevio.ApplicationFramework.Tools.MessageBox
{
	using Core.Api.DI;
	using Core.Api.Tools;

	using Peldevio.ApplicationFramework.Common.Tools;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.ErrorReporter;
	using Peldevio.ApplicationFramework.Tools.Messagebox;
	using Peldevio.ApplicationFramework.Tools.ProjectManager;

	[PeldevioTool]
	[DependentUpon(typeof(MessageBoxTool), typeof(ProjectManager))]
	public class MessageBoxToolIde : ToolBaseIde
	{
		protected override void Init()
		{
			base.Init();
			// Uses the runtime type's name, so a subclass reports its own name.
			this.Name = this.GetType().Name;
		}

		protected override void RegisterServices()
		{
			var service = new MessageBoxServiceIde();
			this.ReplaceService<IMessageBoxServiceCF>(service);
			this.ReplaceService<IMessageBoxService>(service);
			this.RegisterService<IMessageBoxServiceIde>(service);
			// The factory captures the same service instance, so error reports are shown through
			// the IDE message box service.
			this.ReplaceServiceLazy<IErrorReporterService>(
				() => new ErrorReporterService(service));
			base.RegisterServices();
		}
	}
}
