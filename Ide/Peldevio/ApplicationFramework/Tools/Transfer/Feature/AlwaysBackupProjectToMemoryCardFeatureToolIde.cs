using Core.Api.DI;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature
{
    /// <summary>
    /// The transfer option of the template project setting AlwaysBackupProjectToMemoryCard: when activated, the transfer
    /// follows the setting. Its option name is the setting's name.
    /// </summary>
    public sealed class AlwaysBackupProjectToMemoryCardFeature : SecuredFeature, IOption
    {
        public AlwaysBackupProjectToMemoryCardFeature()
            : base(false, true)
        {
        }

        public string OptionName => nameof(ITemplateProjectSettings.AlwaysBackupProjectToMemoryCard);

        protected override System.Guid InternalId => new System.Guid("4D05BB4C-D503-4F0A-A6C7-C352B3BDC826");

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => MergeUiTextsIde.TemplateProjectSettings_AlwaysBackupProjectToMemoryCard;

        protected override string Description => MergeUiTextsIde.TemplateProjectSettings_AlwaysBackupProjectToMemoryCard_Tooltip;

        protected override bool IsEssential => false;
    }

    /// <summary>
    /// Registers the AlwaysBackupProjectToMemoryCard feature with the feature security service so the transfer and the
    /// extension tool can query it.
    /// </summary>
    [PeldevioTool]
    internal sealed class AlwaysBackupProjectToMemoryCardFeatureToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new AlwaysBackupProjectToMemoryCardFeature());
        }
    }
}
