using System.ComponentModel.Composition;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Bindings
{
	/// <summary>
	/// IDE time instance of the binding tool: the same property binder factory and tag binding
	/// provider the runtime tool sets up, for the tools that declare themselves dependent on it.
	/// </summary>
	[Export(typeof(ITool))]
	public class BindingToolIde : BindingTool
	{
		/// <summary>
		/// Besides the property binder factory, the designer's data command facade that binds through it
		/// (the series creation service asks for it when it registers).
		/// </summary>
		protected override void RegisterServices()
		{
			base.RegisterServices();
			RegisterService<IDataCommandFacade>(new DataCommandFacade());
		}
	}
}
