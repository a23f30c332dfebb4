/*
 * Exposes an Active Directory login configuration for editing. The Domain setter writes a trimmed
 * value into the configuration object and records a required-field error when the value is blank.
 * TestConfigurationAsync runs the lazily resolved validation service and copies its results into
 * ValidationResults. When a project is open, the constructor stamps that project's Guid onto the
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Tools.Security.Resources;
using Peldevio.ApplicationFramework.Tools.Security.Services;

namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    internal class ActiveDirectoryConfigurationViewModel : LoginProviderConfigurationViewModelBase
    {
        private readonly IActiveDirectoryConfiguration m_ActiveDirectoryConfiguration;

        protected readonly ILazy<IActiveDirectoryConfigurationValidationService> m_ActiveDirectoryConfigurationValidationService;

        public ActiveDirectoryConfigurationViewModel(IActiveDirectoryConfiguration activeDirectoryConfiguration, ILazy<IActiveDirectoryConfigurationValidationService> activeDirectoryConfigurationValidationService, IProjectManager projectManager)
        {
            m_ActiveDirectoryConfiguration = activeDirectoryConfiguration;
            m_ActiveDirectoryConfigurationValidationService = activeDirectoryConfigurationValidationService;
            // The configuration is cast to IProjectGuid so it can carry the open project's Guid.
            // It is left untouched when there is no project manager or no open project.
            if(projectManager != null)
            {
                if(projectManager.Project != null)
                {
                    ((IProjectGuid)m_ActiveDirectoryConfiguration).ProjectGuid = projectManager.Project.Guid;
                }
            }
        }

        public override string GroupBoxHeader => DomainLoginTexts.LoginTypeActiveDirectory;

        public string Domain
        {
            get { return m_ActiveDirectoryConfiguration.Domain; }
            set
            {
                try
                {
                    // A null value stays null. Otherwise surrounding whitespace is stripped before
                    // storing, so " corp " is stored as "corp".
                    m_ActiveDirectoryConfiguration.Domain = value?.Trim();

                    // The previous error is cleared first, so only a blank value (null, empty or
                    // whitespace) adds the required message again.
                    m_Errors.Remove(nameof(Domain));
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        m_Errors[nameof(Domain)] = new List<string>(1) { DomainLoginTexts.ValidationDomainIsRequired };
                    }
                    FirePropertyChanged(nameof(Domain));
                }
                finally
                {
                    // Called in finally so error listeners are notified even when writing to the
                    // configuration throws.
                    OnErrorChanged(nameof(Domain));
                }
            }
        }

        protected override Task TestConfigurationAsync()
        {
            // Runs synchronously: results from the previous test are cleared, every result from
            // the service is appended, and a completed task is returned.
            this.ValidationResults.Clear();
            foreach ( var result in this.m_ActiveDirectoryConfigurationValidationService.Value.ValidateConfiguration(this.m_ActiveDirectoryConfiguration))
            {
                this.ValidationResults.Add(result);
            }
            return Task.CompletedTask;
        }
    }
}
