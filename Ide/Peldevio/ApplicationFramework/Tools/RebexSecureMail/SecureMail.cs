using Core.Api.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;
using Rebex;

namespace Peldevio.ApplicationFramework.Tools.RebexSecureMail
{
    /// <summary>
    /// Represents a Rebex SecureMail which sends emails via SMTP
    /// </summary>
    [PlatformFactory(typeof(SecureMail), typeof(ISmtp))]
    [PlatformFactoryUsage(Core.Api.Platform.TargetPlatform.AllPlatforms, CpuArchitecture.All)]
    public sealed class SecureMail : SecureMailBase
    {
    }
}
