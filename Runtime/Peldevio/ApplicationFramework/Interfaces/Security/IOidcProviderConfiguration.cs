using System;

namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// The settings of an OpenID Connect identity provider that users log in through.
    /// </summary>
    public interface IOidcProviderConfiguration
    {
        string AuthorityUri { get; set; }
        string ClientID { get; set; }
        string RedirectUri { get; set; }
        string Scope { get; set; }

        /// <summary>
        /// The claim of the token that names the user's groups.
        /// </summary>
        string GroupClaim { get; set; }

        Guid ProjectGuid { get; set; }
    }
}
