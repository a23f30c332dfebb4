/*
 * Exports through MEF a runtime tool provider for LicenseToolCF, with all of its behaviour
 * inherited from RuntimeToolBase.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.License
{
	[Export(typeof(IRuntimeToolProvider))]
	internal sealed class LicenseToolProvider : RuntimeToolBase<LicenseToolCF>
	{

	}
}
