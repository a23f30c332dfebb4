/*
 * Registers the storage client tool through MEF as a runtime tool provider, pairing
 * StorageClientToolCF with StorageClientTool through the base type.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.ComponentModel.Composition;
    using Core.Api.RuntimeControl;
    using RuntimeControl;

    [Export(typeof(IRuntimeToolProvider))]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Legacy code")]
    internal sealed class StorageClientToolProvider : RuntimeToolBase<StorageClientToolCF, StorageClientTool>
    {
    }
}
