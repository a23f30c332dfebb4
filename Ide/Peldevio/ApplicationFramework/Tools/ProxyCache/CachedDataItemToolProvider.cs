/*
 * Exports the cached-data-item runtime tool through MEF as an IRuntimeToolProvider; all of its
 * behavior comes from RuntimeToolBase.
 */
using System.ComponentModel.Composition;
using Core.Api.RuntimeControl;
using Peldevio.ApplicationFramework.RuntimeControl;
using Peldevio.ApplicationFramework.Tools.CachedDataItem;

namespace Peldevio.ApplicationFramework.Tools.ProxyCache
{
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class CachedDataItemToolProvider : RuntimeToolBase<CachedDataItemToolCF>
    {
    }
}
