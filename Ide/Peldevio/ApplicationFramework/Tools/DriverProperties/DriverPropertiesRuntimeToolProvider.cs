using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.DriverProperties
{
    /// <summary>
    /// Runtime tool provider for DriverProperties
    /// </summary>
    [Export(typeof (IRuntimeToolProvider))]
    internal sealed class DriverPropertiesRuntimeToolProvider : RuntimeToolBase<DriverPropertiesToolCF>
    {
    }
}
