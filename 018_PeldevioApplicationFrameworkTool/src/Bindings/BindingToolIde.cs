using System.ComponentModel.Composition;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Tools.Bindings
{
	/// <summary>
	/// IDE time instance of the binding tool: the same property binder factory and tag binding
	/// provider the runtime tool sets up, for the tools that declare themselves dependent on it.
	/// </summary>
	[Export(typeof(ITool))]
	public class BindingToolIde : BindingTool
	{
	}
}
