using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.MessageFilter 
{
    /// <summary>
    /// Specialized implementation of <see cref="BeepMessageFilterBase"/> for CF.
    /// </summary>
    [PlatformFactoryAttribute(typeof(BeepMessageFilterCF), typeof(BeepMessageFilterBase), null)]
    [PlatformFactoryUsageAttribute(TargetPlatform.WindowsCeNetCF)]
    public class BeepMessageFilterCF : BeepMessageFilterBase
    {
    }
}
