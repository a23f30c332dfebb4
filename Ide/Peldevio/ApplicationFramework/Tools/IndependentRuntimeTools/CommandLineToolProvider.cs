/*
 * Exports CommandLineTool to MEF as an IRuntimeToolProvider; all behavior is inherited from
 * RuntimeToolBase, and this class adds nothing.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.CommandLine;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.IndependentRuntimeTools
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class CommandLineToolProvider : RuntimeToolBase<CommandLineTool>
    {
    }
}
