/*
 * Decides once, at feature registration, which integrator mode the IDE runs in: extension author,
 * template author or service tool. It combines the availability of three secured features with
 * command-line switches. RegisterFeatureAccess registers the features and publishes this object
 * through the static Instance. It then computes the mode flags, which other tools such as the
 * template merge string resource tool read through Instance. The services are held lazily and
 * resolved only when the mode is computed. If neither the template nor the extension feature is
 * available, an error box is shown and the process exits.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools
{
    using System;
    using System.Windows.Forms;
    using Core.Api.DI;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Core.Api.Utilities;
    using log4net;
    using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features;
    using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Resources;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools;
    using Peldevio.ApplicationFramework.Tools.CommandLine;
    using Peldevio.ApplicationFramework.Tools.Messagebox;

    /// <summary>
    /// iX Integrator tool for iX Developer
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(CommandLineTool), typeof(MessageBoxTool))]
    public sealed class iXIntegratorSetupToolIde : ToolBaseIde
    {
        #region Fields

        private static readonly ILog Logger = LogManager.GetLogger(typeof(iXIntegratorSetupToolIde));
        /// <summary>
        /// Assigned only in RegisterFeatureAccess, so it is null before that runs, and a later
        /// registration of another instance would overwrite it.
        /// </summary>
        private static iXIntegratorSetupToolIde instance;
        /// <summary>
        /// All three lazy wrappers are first dereferenced inside RegisterCommandLineSwitches, so
        /// the services need not exist when the tool is constructed.
        /// </summary>
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;
        private readonly ILazy<ICommandLineService> commandLineService;
        private bool isInExtensionAuthorMode;
        private bool isInTemplateAuthorMode;
        private bool isInServiceToolMode;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="iXIntegratorSetupToolIde"/> class.
        /// </summary>
        public iXIntegratorSetupToolIde()
            : this(
                 ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
                 ServiceContainerCF.GetServiceLazy<ICommandLineService>(),
                 ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="iXIntegratorSetupToolIde"/> class.
        /// </summary>
        /// <param name="featureSecurityServiceIde">The feature security service ide.</param>
        /// <param name="commandLineService">The command line service.</param>
        /// <param name="messageBoxService">The message box service.</param>
        public iXIntegratorSetupToolIde(
            ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde,
            ILazy<ICommandLineService> commandLineService,
            ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            this.featureSecurityService = featureSecurityServiceIde;
            this.commandLineService = commandLineService;
            this.messageBoxService = messageBoxService;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the Singleton instance.
        /// </summary>
        public static iXIntegratorSetupToolIde Instance => instance;

        /// <summary>
        /// Gets a value indicating whether the tool is in iX Extension Author mode.
        /// The mode can be Switched on/off through the command line.
        /// </summary>
        public bool IsInExtensionAuthorMode
        {
            // The three mode flags are written only by RegisterCommandLineSwitches; before that
            // they all read false.
            get => isInExtensionAuthorMode;
            private set => isInExtensionAuthorMode = value;
        }

        /// <summary>
        /// Gets a value indicating whether the tool is in iX Template Author mode.
        /// The mode can be Switched on/off through the command line.
        /// </summary>
        public bool IsInTemplateAuthorMode
        {
            get => isInTemplateAuthorMode;
            private set => isInTemplateAuthorMode = value;
        }

        /// <summary>
        /// Gets a value indicating whether the tool is in ix Service tool mode.
        /// The mode can be Switched on/off through the command line.
        /// </summary>
        public bool IsInServiceToolMode
        {
            get => isInServiceToolMode;
            private set => isInServiceToolMode = value;
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Registers the feature access.
        /// </summary>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new IntegratorExtensionFeature());
            // Instance is published after the extension feature is registered but before the
            // switches are evaluated and before the template and service tool features are
            // registered on the following lines.
            instance = this;
            this.RegisterCommandLineSwitches();
            RegisterFeatureAccess(new IntegratorTemplateFeature());
            RegisterFeatureAccess(new IntegratorServiceToolFeature());
        }
        #endregion Protected Methods

        #region Private Methods
        private void RegisterCommandLineSwitches()
        {
            Logger.Debug("Registered CommandLineSwitches");
            // Each availability flag is true when the SecuredFeature returned for that feature
            // type is an instance of that same type.
            var isTemplateAuthorMode = this.featureSecurityService.Value
                .Feature<IntegratorTemplateFeature>().SecuredFeature is IntegratorTemplateFeature;
            var isExtensionAuthorMode = this.featureSecurityService.Value
                .Feature<IntegratorExtensionFeature>().SecuredFeature is IntegratorExtensionFeature;
            var isServiceToolMode = this.featureSecurityService.Value
                .Feature<IntegratorServiceToolFeature>().SecuredFeature is IntegratorServiceToolFeature;
            Logger.Debug(
                "Template feature: " + isTemplateAuthorMode
                + ", extension feature: " + isExtensionAuthorMode
                + ", service tool feature: " + isServiceToolMode);
            // The service tool feature alone is not enough: without the template or extension
            // feature the process terminates with exit code -1 before any mode flag is set.
            if (!isTemplateAuthorMode && !isExtensionAuthorMode)
            {
                this.messageBoxService.Value.Show(
                    string.Format(
                        IntegratorSetupTextsIde.FeatureLockedMessageFormat,
                        IntegratorCommon.Resources.IntegratorCommonTextsIde.CATCustomerFeature_FriendlyName,
                        IntegratorCommon.Resources.IntegratorCommonTextsIde.CATDeveloperFeature_FriendlyName),
                    IntegratorSetupTextsIde.FeatureLockedMessageCaption,
                    (PeldevioMessageBoxButtons)MessageBoxButtons.OK,
                    (PeldevioMessageBoxIcon)MessageBoxIcon.Error,
                    (PeldevioDialogResult)DialogResult.OK);
                Environment.Exit(-1);
            }

            // no_licensecheck takes precedence over every other switch and forces extension mode
            // on, while template mode copies the template flag. For example, with the template
            // feature available and this switch given, template and extension mode are both true,
            // the only path where two modes are set together.
            if (this.commandLineService.Value.CheckSwitch("no_licensecheck"))
            {
                this.IsInTemplateAuthorMode = isTemplateAuthorMode;
                this.IsInExtensionAuthorMode = true;
                this.IsInServiceToolMode = false;
            }
            else if (isTemplateAuthorMode)
            {
                // With the template feature available, peldevio_sdk wins over service_tool if both
                // switches are given, and template author mode is the default when neither is
                // given.
                if (this.commandLineService.Value.CheckSwitch("peldevio_sdk"))
                {
                    this.IsInTemplateAuthorMode = false;
                    this.IsInExtensionAuthorMode = true;
                    this.IsInServiceToolMode = false;
                }
                else if (this.commandLineService.Value.CheckSwitch("service_tool"))
                {
                    this.IsInTemplateAuthorMode = false;
                    this.IsInExtensionAuthorMode = false;
                    this.IsInServiceToolMode = true;
                }
                else
                {
                    this.IsInTemplateAuthorMode = true;
                    this.IsInExtensionAuthorMode = false;
                    this.IsInServiceToolMode = false;
                }
            }
            else if (isExtensionAuthorMode)
            {
                // Reached only when the template feature is unavailable, so the peldevio_sdk and
                // service_tool switches have no effect on this path.
                this.IsInTemplateAuthorMode = false;
                this.IsInExtensionAuthorMode = true;
                this.IsInServiceToolMode = false;
            }
            else if (isServiceToolMode)
            {
                this.IsInTemplateAuthorMode = false;
                this.IsInExtensionAuthorMode = false;
                this.IsInServiceToolMode = true;
            }
            else
            {
                this.IsInTemplateAuthorMode = false;
                this.IsInExtensionAuthorMode = false;
                this.IsInServiceToolMode = false;
            }

            // Each SetEnabled call below is guarded by the availability flags computed above, not
            // by the chosen mode. The enabled state is set from the mode flag just chosen.
            if (!isTemplateAuthorMode)
            {
                this.featureSecurityService.Value.SetEnabled<IntegratorTemplateFeature>(this.IsInTemplateAuthorMode);
            }

            if (!isExtensionAuthorMode && !isServiceToolMode)
            {
                this.featureSecurityService.Value.SetEnabled<IntegratorExtensionFeature>(this.IsInExtensionAuthorMode);
            }

            // This runs after the extension-feature call above. When both apply, the value set
            // here for IntegratorExtensionFeature is the one left in place.
            if (!isServiceToolMode)
            {
                this.featureSecurityService.Value
                    .SetEnabled<IntegratorServiceToolFeature>(this.IsInServiceToolMode);
                this.featureSecurityService.Value
                    .SetEnabled<IntegratorExtensionFeature>(this.IsInServiceToolMode);
            }
        }
        #endregion Private Methods
    }
}
