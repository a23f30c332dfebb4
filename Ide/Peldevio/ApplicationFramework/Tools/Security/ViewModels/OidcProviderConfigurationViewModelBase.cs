namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Security;
    using Peldevio.ApplicationFramework.Tools.Security.Resources;
    using Peldevio.ApplicationFramework.Tools.Security.Services;

    /// <summary>
    /// A base class for all OIDC providers.
    /// </summary>
    internal abstract class OidcProviderConfigurationViewModelBase : LoginProviderConfigurationViewModelBase
    {
        /// <summary>
        /// The validation service.
        /// </summary>
        protected readonly ILazy<IOidcProviderConfigurationValidationService> ValidationService;
        /// <summary>
        /// The configuration to validate.
        /// </summary>
        protected readonly IOidcProviderConfiguration m_Configuration;

        /// <summary>
        /// Initializes a new instance of the <see cref="OidcProviderConfigurationViewModelBase" /> class.
        /// </summary>
        /// <param name="configuration">The configuration that should be validated.</param>
        /// <param name="validationService">The configuration validation service.</param>
        /// <param name="projectManager">The project manager.</param>
        public OidcProviderConfigurationViewModelBase(
            IOidcProviderConfiguration configuration,
            ILazy<IOidcProviderConfigurationValidationService> validationService,
            IProjectManager projectManager)
        {
            // The configuration is edited in place; every setter writes straight through to it.
            m_Configuration = configuration;
            ValidationService = validationService;

            // Without a loaded project the configuration keeps whatever ProjectGuid it already
            // had.
            if (projectManager?.Project != null)
            {
                // Set ProjectGuid from the project of the project manager.
                ((IProjectGuid)m_Configuration).ProjectGuid = projectManager.Project.Guid;
            }
        }

        /// <summary>
        /// Gets or sets the URI of the oidc-provider, e.g. https://login.microsoftonline.com/contoso.com
        /// </summary>
        public string AuthorityUri
        {
            get => m_Configuration.AuthorityUri;

            set
            {
                try
                {
                    m_Configuration.AuthorityUri = value?.Trim();

                    // Clear the old entry first so a now-valid value leaves no key and HasErrors
                    // can return to false.
                    m_Errors.Remove(nameof(AuthorityUri));
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        m_Errors[nameof(AuthorityUri)] = new List<string>(1) { DomainLoginTexts.ValidationAuthorityUriIsRequired };
                    }
                    else
                    {
                        // Only an absolute URI passes; e.g. "login/tenant" is stored but flagged
                        // invalid.
                        if (!Uri.TryCreate(value, UriKind.Absolute, out _))
                        {
                            m_Errors[nameof(AuthorityUri)] = new List<string>(1) { DomainLoginTexts.ValidationNotValidUri };
                        }
                    }

                    // Fired even when validation fails, so the view shows the stored value
                    // alongside its error.
                    FirePropertyChanged(nameof(AuthorityUri));
                }
                finally
                {
                    // In finally so the error state and Test command are refreshed even if writing
                    // to the configuration throws.
                    OnErrorChanged(nameof(AuthorityUri));
                }
            }
        }

        /// <summary>
        /// Gets or sets a GUID ID of the registered oidc-server applications.
        /// </summary>
        public string ClientID
        {
            get => m_Configuration.ClientID;

            set
            {
                try
                {
                    // Only emptiness is checked; the value is not verified to be a GUID here.
                    m_Configuration.ClientID = value?.Trim();

                    m_Errors.Remove(nameof(ClientID));
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        m_Errors[nameof(ClientID)] = new List<string>(1) { DomainLoginTexts.ValidationClientIDIsRequired };
                    }

                    FirePropertyChanged(nameof(ClientID));
                }
                finally
                {
                    OnErrorChanged(nameof(ClientID));
                }
            }
        }

        /// <summary>
        /// Gets or sets a redirect URI for the Shell client that handles the authentication of users.
        /// </summary>
        public string RedirectUri
        {
            get => m_Configuration.RedirectUri;

            set
            {
                try
                {
                    // Same rules as AuthorityUri: required and must be an absolute URI.
                    m_Configuration.RedirectUri = value?.Trim();

                    m_Errors.Remove(nameof(RedirectUri));
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        m_Errors[nameof(RedirectUri)] = new List<string>(1) { DomainLoginTexts.ValidationRedirectUriIsRequired };
                    }
                    else
                    {
                        if (!Uri.TryCreate(value, UriKind.Absolute, out _))
                        {
                            m_Errors[nameof(RedirectUri)] = new List<string>(1) { DomainLoginTexts.ValidationNotValidUri };
                        }
                    }

                    FirePropertyChanged(nameof(RedirectUri));
                }
                finally
                {
                    OnErrorChanged(nameof(RedirectUri));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the scope should be visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the scope should be visible; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsScopeVisible { get; }

        /// <summary>
        /// Gets or sets an optional scope for the OIDC authentication flow. E.g. a resource for Microsoft Azure.
        /// </summary>
        public string Scope
        {
            get => m_Configuration.Scope;

            set
            {
                // Scope is optional, so it has no validation and never raises ErrorsChanged.
                m_Configuration.Scope = value?.Trim();

                FirePropertyChanged(nameof(Scope));
            }
        }

        /// <summary>
        /// Gets or sets a the name of the claim, that is returned by the user information endpoint to get the groups of the user, e.g. 'groups'.
        /// </summary>
        public string GroupClaim
        {
            get => m_Configuration.GroupClaim;

            set
            {
                try
                {
                    // Required; a whitespace-only value is stored as an empty string and reported
                    // as missing.
                    m_Configuration.GroupClaim = value?.Trim();

                    m_Errors.Remove(nameof(GroupClaim));
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        m_Errors[nameof(GroupClaim)] = new List<string>(1) { DomainLoginTexts.ValidationGroupClaimIsRequired };
                    }

                    FirePropertyChanged(nameof(GroupClaim));
                }
                finally
                {
                    OnErrorChanged(nameof(GroupClaim));
                }
            }
        }
    }
}
