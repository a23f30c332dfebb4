/*
 * Publishes DeviceManagerToolCF to MEF as a runtime tool provider. The class adds nothing, so
 * RuntimeToolBase supplies all of its behaviour.
 */
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class DeviceManagerToolProvider : RuntimeToolBase<DeviceManagerToolCF>
    {
    }
}
