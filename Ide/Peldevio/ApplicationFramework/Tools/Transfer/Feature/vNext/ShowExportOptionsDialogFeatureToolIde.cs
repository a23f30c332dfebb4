/*
 * Defines a secured feature for the export options dialog, together with an IDE tool that
 * registers it. The feature supplies its GUID, external id 1052, user security level and localized
 * texts to SecuredFeature. When the tool registers feature access, it runs the base registration
 * first and then adds a new instance of this feature.
 */
using System;
using Core.Api.DI;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature.vNext
{
    [PeldevioTool]
    internal sealed class ShowExportOptionsDialogFeatureToolIde : ToolBaseIde
    {
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();
            // Runs after the base registration, so this feature is added on top of whatever the
            // base class registers.
            RegisterFeatureAccess(new ShowExportOptionsDialogFeature());
        }
    }

    public class ShowExportOptionsDialogFeature : SecuredFeature
    {
        /// <summary>
        /// Kept as static and constant values, so all instances share the same ids.
        /// </summary>
        private static readonly Guid InternalFeatureId = new Guid("061E9943-1001-4B9B-951F-6577ECD3E13C");
        private const int ExternalFeatureId = 1052;

        public ShowExportOptionsDialogFeature()
            : base(false, true)
        {
        }

        protected override Guid InternalId => InternalFeatureId;

        protected override int ExternalId => ExternalFeatureId;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => TextsIde.ShowExportOptionsDialog;

        protected override string Description => TextsIde.ShowExportOptionsDialog_Description;

        protected override bool IsEssential => false;
    }
}
