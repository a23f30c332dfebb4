/*
 * Registers exact-match comparers for both IVersionComparer and IVNextVersionComparer. These are
 * the defaults that RelaxedVersionComparerTool may replace when its features are active.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer;
using Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer;

namespace Peldevio.ApplicationFramework.Transfer.VersionComparer
{
    /// <summary>
    /// PeldevioTool for registering different VersionComparers.
    /// </summary>
    [PeldevioTool]
    public class VersionComparerTool : ToolBaseIde
    {
        /// <summary>
        /// Register the default version comparer.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Compares whole Version values, so 1.2.3 and 1.2.4 do not match.
            RegisterService<IVersionComparer>(new DefaultVersionComparer());
            RegisterService<IVNextVersionComparer>(new Peldevio.ApplicationFramework.Tools.Transfer.VersionComparer.VNextVersionComparer.DefaultVersionComparer());
        }
    }
}
