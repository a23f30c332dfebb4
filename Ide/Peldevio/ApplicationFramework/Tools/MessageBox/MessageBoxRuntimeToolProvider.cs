#if MAINRUNTIME
namespace Peldevio.ApplicationFramework.Tools.MessageBox
{
	using System.ComponentModel.Composition;

	using Peldevio.ApplicationFramework.Common;
	using Peldevio.ApplicationFramework.RuntimeControl;
	using Peldevio.ApplicationFramework.Tools.Messagebox;

	using IRuntimeToolProvider = Core.Api.RuntimeControl.IRuntimeToolProvider;

	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class MessageBoxRuntimeToolProvider : RuntimeToolBase<MessageBoxToolCF, MessageBoxTool>
	{
	}
}
#endif
