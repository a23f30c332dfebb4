using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Expressions
{
	/// <summary>
	/// Registers the expressions service (it follows the project manager's project events from its creation on).
	/// </summary>
	[PeldevioTool]
	[DependentUpon(typeof(ProjectManager.ProjectManager))]
	public class ExpressionsTool : ToolBaseIde
	{
		protected override void RegisterServices()
		{
			base.RegisterServices();
			this.RegisterService<IExpressionsService>(new ExpressionsService());
		}
	}
}
