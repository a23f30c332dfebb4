using Peldevio.ApplicationFramework.RuntimeControl;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.TimeInformation
{
    /// <summary>
    /// Exported through MEF as the runtime tool provider for TimeInformationToolCF, with all
    /// behavior inherited from RuntimeToolBase.
    /// </summary>
    [Export(typeof(Core.Api.RuntimeControl.IRuntimeToolProvider))]
    internal sealed class TimeInformationToolProvider : RuntimeToolBase<TimeInformationToolCF>
    {
    }
}
