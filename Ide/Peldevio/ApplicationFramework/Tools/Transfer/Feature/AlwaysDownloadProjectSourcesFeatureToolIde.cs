using Core.Api.DI;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature
{
    /// <summary>
    /// The transfer option of the template project setting AlwaysDownloadProjectSources: when activated, the transfer
    /// follows the setting. Its option name is the setting's name.
    /// </summary>
    public sealed class AlwaysDownloadProjectSourcesFeature : SecuredFeature, IOption
    {
        public AlwaysDownloadProjectSourcesFeature()
            : base(false, true)
        {
        }

        public string OptionName => nameof(ITemplateProjectSettings.AlwaysDownloadProjectSources);

        protected override System.Guid InternalId => new System.Guid("B77DE22A-8B41-4945-B33A-15706A3EB921");

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => MergeUiTextsIde.TemplateProjectSettings_AlwaysDownloadProjectSources;

        protected override string Description => MergeUiTextsIde.TemplateProjectSettings_AlwaysDownloadProjectSources_Tooltip;

        protected override bool IsEssential => false;
    }

    /// <summary>
    /// Registers the AlwaysDownloadProjectSources feature with the feature security service so the transfer and the
    /// extension tool can query it.
    /// </summary>
    [PeldevioTool]
    internal sealed class AlwaysDownloadProjectSourcesFeatureToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new AlwaysDownloadProjectSourcesFeature());
        }
    }
}
