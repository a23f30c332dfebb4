/*
 * Exported through MEF as a runtime tool provider for ScopeToolCF; all behavior comes from
 * RuntimeToolBase.
 */
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.Threading
{
    [Export(typeof(Core.Api.RuntimeControl.IRuntimeToolProvider))]
    internal sealed class ScopeToolCFProvider : RuntimeToolBase<ScopeToolCF>
    {
    }
}
