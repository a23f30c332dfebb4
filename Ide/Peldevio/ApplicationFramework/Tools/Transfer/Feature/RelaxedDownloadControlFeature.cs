/*
 * Declares the relaxed download control secured feature, giving the SecuredFeature base its fixed
 * internal GUID, external id 1029, user security level, localized name and description. It is
 * marked as not essential.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature
{
    /// <summary>
    /// Secured feature for relaxed download control.
    /// </summary>
    public class RelaxedDownloadControlFeature : SecuredFeature
    {
        /// <summary>
        /// Static, so every instance reports the same feature GUID.
        /// </summary>
        private static readonly Guid FeatureId = new Guid("B0E41147-1202-48A5-B823-608F871EBC63");

        public RelaxedDownloadControlFeature(): base(false, true)
        {
        }

        protected override Guid InternalId => FeatureId;

        protected override int ExternalId => 1029;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => TextsIde.RelaxedDownloadControlFeature_FriendlyName;

        protected override string Description => TextsIde.RelaxedDownloadControlFeature_Description;

        protected override bool IsEssential => false;
    }
}
