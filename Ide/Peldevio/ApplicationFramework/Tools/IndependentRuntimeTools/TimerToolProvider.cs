/*
 * Exports a runtime tool provider to MEF using RuntimeToolBase with TimerToolCF and TimerTool as
 * type arguments; the class adds no members.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.TimerService;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class TimerToolProvider : RuntimeToolBase<TimerToolCF, TimerTool>
    {

    }


}
