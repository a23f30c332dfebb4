using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
    /// <summary>
    /// Specialized implementation of <see cref="DelayMouseInputMessageFilterBase"/> for CF.
    /// </summary>
    [PlatformFactoryAttribute(typeof(DelayMouseInputMessageFilterCF), typeof(DelayMouseInputMessageFilterBase), null)]
    [PlatformFactoryUsageAttribute(TargetPlatform.WindowsCeNetCF)]
    public class DelayMouseInputMessageFilterCF : DelayMouseInputMessageFilterBase
    {
    }
}
