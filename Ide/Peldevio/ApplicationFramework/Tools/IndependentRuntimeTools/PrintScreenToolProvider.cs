/*
 * Exports a runtime tool provider to MEF, built from RuntimeToolBase with PrintScreenToolCF and
 * PrintScreenTool as type arguments; no members added.
 */
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Screen;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
	[Export(typeof(Core.Api.RuntimeControl.IRuntimeToolProvider))]
	internal sealed class PrintScreenToolProvider : RuntimeToolBase<PrintScreenToolCF, PrintScreenTool>
	{

	}
}
