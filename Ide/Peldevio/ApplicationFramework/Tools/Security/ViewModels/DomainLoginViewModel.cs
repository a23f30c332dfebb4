/*
 * Backs the domain login settings. From the security service's DomainLoginConfiguration it builds
 * one child view model each for Microsoft Entra ID, ADFS and Active Directory. It also builds a
 * group mapping view model over the service's Groups. The Entra ID and ADFS children share the
 * same lazy OIDC validation service, while Active Directory gets its own. When a project is open,
 * its Guid is stamped on the overall configuration here, and each child also stamps its own
 * sub-configuration.
 */
using System;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security.Services;

namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    internal class DomainLoginViewModel : NotifyPropertyChanged
    {
        private readonly ISecurityService m_SecurityService;
        private readonly MicrosoftEntraIDConfigurationViewModel m_MicrosoftEntraIDConfigurationViewModel;
        private readonly AdfsConfigurationViewModel m_AdfsConfigurationViewModel;
        private readonly ActiveDirectoryConfigurationViewModel m_ActiveDirectoryConfigurationViewModel;
        private readonly DomainGroupsMappingViewModel m_DomainGroupsMappingViewModel;

        public DomainLoginViewModel(ISecurityService securityService, ILazy<IOidcProviderConfigurationValidationService> oidcProviderConfigurationValidationService
            , ILazy<IActiveDirectoryConfigurationValidationService> activeDirectoryConfigurationValidationService
            , IProjectManager projectManager)
        {
            m_SecurityService = securityService;
            // Each child receives the sub-configuration read from the service's
            // DomainLoginConfiguration, so the service and its configuration must be present when
            // this constructor runs.
            m_MicrosoftEntraIDConfigurationViewModel = new MicrosoftEntraIDConfigurationViewModel(m_SecurityService.DomainLoginConfiguration.MicrosoftEntraIDConfiguration,
                oidcProviderConfigurationValidationService,
                projectManager);

            m_AdfsConfigurationViewModel = new AdfsConfigurationViewModel(m_SecurityService.DomainLoginConfiguration.AdfsConfiguration,
                oidcProviderConfigurationValidationService,
                projectManager);

            m_ActiveDirectoryConfigurationViewModel = new ActiveDirectoryConfigurationViewModel(m_SecurityService.DomainLoginConfiguration.ActiveDirectoryConfiguration,
                activeDirectoryConfigurationValidationService,
                projectManager);

            m_DomainGroupsMappingViewModel = new DomainGroupsMappingViewModel(m_SecurityService.Groups);

            // The overall configuration gets the project Guid only after the children exist. The
            // children set their own sub-configuration Guids in their constructors.
            if(projectManager != null)
            {
                if(projectManager.Project != null)
                {
                    m_SecurityService.DomainLoginConfiguration.ProjectGuid = projectManager.Project.Guid;
                }
            }
        }

        /// <summary>
        /// Forwarded on every read rather than cached, so it returns whatever configuration the
        /// service holds at that moment.
        /// </summary>
        public IDomainLoginConfiguration DomainLoginConfiguration => m_SecurityService.DomainLoginConfiguration;

        public MicrosoftEntraIDConfigurationViewModel MicrosoftEntraIDConfigurationViewModel
        {
            get => m_MicrosoftEntraIDConfigurationViewModel;
        }

        public AdfsConfigurationViewModel AdfsConfigurationViewModel
        {
            get => m_AdfsConfigurationViewModel;
        }

        public ActiveDirectoryConfigurationViewModel ActiveDirectoryConfigurationViewModel
        {
            get => m_ActiveDirectoryConfigurationViewModel;
        }

        public DomainGroupsMappingViewModel DomainGroupsMappingViewModel
        {
            get => m_DomainGroupsMappingViewModel;
        }
    }
}
