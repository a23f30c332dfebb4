/*
 * Exports, through MEF, a run-time tool provider whose members all come from RuntimeToolBase with
 * NonVolatileToolCF and NonVolatileTool.
 */
namespace Peldevio.ApplicationFramework.Tools.NonVolatile
{
    using Core.Api.RuntimeControl;
    using RuntimeControl;
    using System.ComponentModel.Composition;

    [Export(typeof(IRuntimeToolProvider))]
    sealed class NonVolatileToolProvider : RuntimeToolBase<NonVolatileToolCF, NonVolatileTool>
    {
    }
}
