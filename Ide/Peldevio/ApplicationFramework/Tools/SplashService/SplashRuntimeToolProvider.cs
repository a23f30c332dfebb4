/*
 * Exports, via MEF, a runtime tool provider whose whole behaviour comes from the generic base
 * instantiated with SplashServiceTool.
 */
using System.ComponentModel.Composition;

using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    [Export(typeof(IRuntimeToolProvider))]
    public sealed class SplashRuntimeToolProvider : RuntimeToolBase<SplashServiceTool>
    {
    }
}
