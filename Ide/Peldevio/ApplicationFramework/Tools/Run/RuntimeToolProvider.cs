/*
 * Exports two runtime tool providers, one for the run tool and one for the simulation tool. Both
 * inherit all their behaviour from the generic runtime tool base.
 */
using System.ComponentModel.Composition;

using Core.Api.RuntimeControl;

using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Runtime;

namespace Peldevio.ApplicationFramework.Tools.Run
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class RunToolProvider : RuntimeToolBase<RunTool>
    {
    }

    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class SimulationRuntimeToolProvider : RuntimeToolBase<SimulationTool>
    {
    }
}
