using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces.SecureMail;

namespace Peldevio.ApplicationFramework.Tools.RebexSecureMail
{
    /// <summary>
    /// Secure SmtpEmail client.
    /// </summary>
    [PlatformFactory(typeof(SecureMailCF), typeof(ISmtp), null, 0)]
    [PlatformFactoryUsage(TargetPlatform.WindowsCE)]
    public sealed class SecureMailCF : SecureMailBaseCF
    {
    }
}
