namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    using System.Threading.Tasks;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Security;
    using Peldevio.ApplicationFramework.Tools.Security.Resources;
    using Peldevio.ApplicationFramework.Tools.Security.Services;

    /// <summary>
    /// A <see cref="System.ComponentModel.INotifyDataErrorInfo"/> class used for validating the properties of a <see cref="IMicrosoftEntraIDConfiguration" />.
    /// </summary>
    /// <seealso cref="ViewModels.LoginProviderConfigurationViewModelBase" />
    internal class MicrosoftEntraIDConfigurationViewModel : OidcProviderConfigurationViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MicrosoftEntraIDConfigurationViewModel" /> class.
        /// </summary>
        /// <param name="configuration">The configuration to validate.</param>
        /// <param name="validationService">The configuration validation service.</param>
        /// <param name="projectManager">The project manager.</param>
        public MicrosoftEntraIDConfigurationViewModel(
            IOidcProviderConfiguration configuration,
            ILazy<IOidcProviderConfigurationValidationService> validationService,
            IProjectManager projectManager)
            : base(configuration, validationService, projectManager)
        {
        }

        /// <summary>
        /// Gets the header of the GroupBox containing the UI elements.
        /// </summary>
        /// <value>
        /// The group box header.
        /// </value>
        public override string GroupBoxHeader => DomainLoginTexts.LoginTypeMicrosoftEntraID;

        /// <summary>
        /// Gets a value indicating whether the scope should be visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if the scope should be visible; otherwise, <c>false</c>.
        /// </value>
        public override bool IsScopeVisible => true;

        /// <inheritdoc />
        protected override async Task TestConfigurationAsync()
        {
            // Validation results are written into the shared ValidationResults collection, which
            // the view displays. ValidationService.Value resolves the lazy service on first test,
            // not at construction.
            await ValidationService.Value.Validate(DomainLoginType.MicrosoftEntraId, m_Configuration, ValidationResults);
        }
    }
}
