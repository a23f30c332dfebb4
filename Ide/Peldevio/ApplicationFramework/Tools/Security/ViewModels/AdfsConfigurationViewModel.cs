/*
 * Edits an ADFS login configuration through the shared OIDC base view model. It shows the scope
 * field and validates the configuration as the ADFS login type.
 */
using System;
using System.Threading.Tasks;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security.Services;

namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    internal class AdfsConfigurationViewModel : OidcProviderConfigurationViewModelBase
    {
        public AdfsConfigurationViewModel(IOidcProviderConfiguration oidcProviderConfiguration, ILazy<IOidcProviderConfigurationValidationService> oidcProviderConfigurationValidationService, IProjectManager projectManager) : base(oidcProviderConfiguration, oidcProviderConfigurationValidationService, projectManager)
        {
        }

        public override string GroupBoxHeader => Resources.DomainLoginTexts.LoginTypeAdfs;
        public override bool IsScopeVisible { get =>true; }

        /// <summary>
        /// The service receives the configuration and the ValidationResults collection to fill,
        /// tagged with DomainLoginType.Adfs.
        /// </summary>
        protected override async Task TestConfigurationAsync()
        {
            await this.ValidationService.Value.Validate(DomainLoginType.Adfs, this.m_Configuration, this.ValidationResults);
        }
    }
}
