using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	/// <summary>
	/// Tool that registers the upgrade assistant service.
	/// </summary>
	[PeldevioTool]
	public sealed class UpgradeAssistantToolIde : Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde
	{
		/// <summary>
		/// Registers the underlying services this tool represents, if any.
		/// </summary>
		protected override void RegisterServices()
		{
			// The base registration runs first, then this tool adds its own service.
			base.RegisterServices();

			// One service instance is created here and registered for the tool's lifetime.
			base.RegisterService<Peldevio.ApplicationFramework.Interfaces.IUpgradeAssistantService>(new Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistantService() as Peldevio.ApplicationFramework.Interfaces.IUpgradeAssistantService);
		}
	}
}
