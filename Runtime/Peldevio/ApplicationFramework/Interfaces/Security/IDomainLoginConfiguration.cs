using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// The project's domain login settings: which kind is used, and the settings of each kind.
    /// </summary>
    public interface IDomainLoginConfiguration : INotifyPropertyChanged
    {
        DomainLoginType DomainLoginType { get; set; }

        /// <summary>
        /// Whether the project's own users may still log in beside the domain users.
        /// </summary>
        bool LocalUsersEnabled { get; set; }

        Guid ProjectGuid { get; set; }

        IOidcProviderConfiguration MicrosoftEntraIDConfiguration { get; }
        IOidcProviderConfiguration AdfsConfiguration { get; }
        IActiveDirectoryConfiguration ActiveDirectoryConfiguration { get; }

        /// <summary>
        /// The OpenID Connect settings of the login type in use; null when it is none of those.
        /// </summary>
        IOidcProviderConfiguration GetActiveOidcConfiguration();
    }
}
