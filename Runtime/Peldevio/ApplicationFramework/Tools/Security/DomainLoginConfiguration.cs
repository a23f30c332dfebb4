using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces.Security;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// The project's domain login settings; no domain login until one is chosen.
    /// </summary>
    public class DomainLoginConfiguration : IDomainLoginConfiguration
    {
        private readonly OidcSettings microsoftEntraIDConfiguration = new OidcSettings();
        private readonly OidcSettings adfsConfiguration = new OidcSettings();
        private readonly DomainSettings activeDirectoryConfiguration = new DomainSettings();
        private DomainLoginType domainLoginType;
        private bool localUsersEnabled;

        public DomainLoginConfiguration()
        {
            DomainLoginType = DomainLoginType.None;
            LocalUsersEnabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public DomainLoginType DomainLoginType
        {
            get { return domainLoginType; }
            set
            {
                domainLoginType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DomainLoginType"));
            }
        }

        public bool LocalUsersEnabled
        {
            get { return localUsersEnabled; }
            set
            {
                localUsersEnabled = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LocalUsersEnabled"));
            }
        }

        public Guid ProjectGuid { get; set; }

        public IOidcProviderConfiguration MicrosoftEntraIDConfiguration
        {
            get { return microsoftEntraIDConfiguration; }
        }

        public IOidcProviderConfiguration AdfsConfiguration
        {
            get { return adfsConfiguration; }
        }

        public IActiveDirectoryConfiguration ActiveDirectoryConfiguration
        {
            get { return activeDirectoryConfiguration; }
        }

        public IOidcProviderConfiguration GetActiveOidcConfiguration()
        {
            switch (DomainLoginType)
            {
                case DomainLoginType.MicrosoftEntraID:
                    return MicrosoftEntraIDConfiguration;
                case DomainLoginType.ADFS:
                    return AdfsConfiguration;
                default:
                    return null;
            }
        }

        private sealed class OidcSettings : IOidcProviderConfiguration
        {
            public string AuthorityUri { get; set; }
            public string ClientID { get; set; }
            public string RedirectUri { get; set; }
            public string Scope { get; set; }
            public string GroupClaim { get; set; }
            public Guid ProjectGuid { get; set; }
        }

        private sealed class DomainSettings : IActiveDirectoryConfiguration
        {
            public string Domain { get; set; }
            public Guid ProjectGuid { get; set; }
        }
    }
}
