/*
 * Exports a runtime tool provider through MEF, with all behaviour inherited from RuntimeToolBase
 * bound to FastLoggingFeatureLogicToolCF.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.Datalogger.Features;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.Features
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class FastLoggingFeatureLogicToolProvider : RuntimeToolBase<FastLoggingFeatureLogicToolCF>
    {
    }
}
