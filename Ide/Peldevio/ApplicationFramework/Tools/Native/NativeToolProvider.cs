/*
 * Exposes NativeToolCF to MEF as a runtime tool provider, with RuntimeToolBase doing all the work.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Native
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class NativeToolProvider : RuntimeToolBase<NativeToolCF>
    {
    }
}
