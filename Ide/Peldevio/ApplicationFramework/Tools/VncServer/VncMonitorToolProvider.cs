/*
 * Exports, through MEF, a runtime tool provider whose behaviour comes entirely from
 * RuntimeToolBase specialised with VncToolCF.
 */
namespace Peldevio.ApplicationFramework.Tools.VncServer
{
    using System.ComponentModel.Composition;

    using Core.Api.RuntimeControl;

    using Peldevio.ApplicationFramework.RuntimeControl;

    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class VncMonitorToolProvider : RuntimeToolBase<VncToolCF>
    {
    }
}
