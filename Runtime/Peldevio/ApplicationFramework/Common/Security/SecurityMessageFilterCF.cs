/*
 * Supplies the Windows CE implementation of the security message filter through platform factory
 * attributes, adding nothing to its base class.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.Security
{
    [PlatformFactory(typeof(SecurityMessageFilterCF), typeof(SecurityMessageFilterBase), null, 0)]
    [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
    public class SecurityMessageFilterCF : SecurityMessageFilterBase
    {
    }
}
