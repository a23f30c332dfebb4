using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
	/// <summary>
    /// Specialized implementation of <see cref="MessageFilterBase"/> for CF.
    /// </summary>
    [PlatformFactoryAttribute(typeof(MessageFilterCF), typeof(MessageFilterBase), null)]
    [PlatformFactoryUsageAttribute(TargetPlatform.WindowsCeNetCF)]
    public class MessageFilterCF : MessageFilterBase
    {

    }
}
