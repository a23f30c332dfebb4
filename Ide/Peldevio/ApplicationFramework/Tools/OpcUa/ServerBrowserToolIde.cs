namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
	using Core.Api.DI;
	using Core.Api.Tools;
	using Peldevio.ApplicationFramework.Common.Tools;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider;
	using Peldevio.ApplicationFramework.Tools.OpcClient;
	using Peldevio.ApplicationFramework.Tools.ProjectManager;
	using Peldevio.ApplicationFramework.Tools.StructuredTag.Tools;

	/// <summary>
	/// ServerBrowserToolIde is for providing tag browse functionality in the current project scope from all the results of all available browse adapters.
	/// </summary>
	/// <seealso cref="ToolBaseIde" />
	[PeldevioTool]
	[DependentUpon(typeof(ProjectManager), typeof(StructuredTypesToolIde))]
	public class ServerBrowserToolIde : ToolBaseIde
	{
		#region Protected Members

		/// <summary>
		/// Registers the services to be used for providing served offered by the tool.
		/// </summary>
		protected override void RegisterServices()
		{
			// The import and message box services are passed as lazy handles rather than resolved
			// here, so the factory reaches them only when it first uses them, not while this tool
			// registers its services.
			RegisterService<IServerBrowserFactory>(new ServerBrowserFactory(GetServiceLazy<ITagImportService>(), GetServiceLazy<IMessageBoxServiceIde>()));
			RegisterService<IOpcUaBrowseNameResolver>(new OpcUaBrowseNameResolver());
		}

		#endregion
	}
}
