/*
 * Exported as a runtime tool provider; all of its behaviour comes from RuntimeToolBase,
 * parameterised with MultiLanguageToolCF and MultiLanguageTool.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class MultiLanguageRuntimeToolProvider : RuntimeToolBase<MultiLanguageToolCF, MultiLanguageTool>
	{
	}
}
