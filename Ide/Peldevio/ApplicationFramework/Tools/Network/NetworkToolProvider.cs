/*
 * Exposes NetworkToolCF to MEF as a runtime tool provider, with RuntimeToolBase doing all the
 * work.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Network
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class NetworkToolProvider : RuntimeToolBase<NetworkToolCF>
    {
    }
}
