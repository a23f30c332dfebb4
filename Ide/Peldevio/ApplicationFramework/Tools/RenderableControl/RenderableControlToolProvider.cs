/*
 * Exports a runtime tool provider for the renderable control tool.
 */
using System.ComponentModel.Composition;

using Core.Api.RuntimeControl;

using Peldevio.ApplicationFramework.RuntimeControl;

namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class RenderableControlToolProvider : RuntimeToolBase<RenderableControlToolCF>
    {}
}
