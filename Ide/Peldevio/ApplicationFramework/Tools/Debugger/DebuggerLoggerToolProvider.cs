using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.DebugLogger;

namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// Provides the debug logger runtime tools.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DebuggerLoggerToolProvider : RuntimeToolBase<DebugLoggerToolCF, DebugLoggerTool>
    {
    }
}
