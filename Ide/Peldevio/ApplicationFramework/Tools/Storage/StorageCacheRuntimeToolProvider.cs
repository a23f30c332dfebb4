/*
 * Makes the storage cache tool available to the runtime tool system by exporting it through MEF as
 * a runtime tool provider.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.ComponentModel.Composition;
    using Core.Api.RuntimeControl;
    using RuntimeControl;

    [Export(typeof(IRuntimeToolProvider))]
    public sealed class StorageCacheRuntimeToolProvider : RuntimeToolBase<StorageCacheTool>
    {
        public StorageCacheRuntimeToolProvider()
        {
        }
    }
}
