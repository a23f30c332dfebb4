/*
 * Describes the non-essential experimental panels feature that ExperimentalFeaturesToolIde
 * registers. It gives the feature a fixed internal GUID, an external number, a localized friendly
 * name and a literal description.
 */
using System;

using Core.Api.Feature;

using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools
{
    public sealed class ExperimentalPanelsFeature : SecuredFeature
    {
        public ExperimentalPanelsFeature() : base(false, true)
        { }

        protected override Guid InternalId => new Guid("F2461033-C1CE-4A60-BC26-71E939E3EBAE");

        protected override int ExternalId => 40;

        /// <summary>
        /// Only the vendor security level unlocks this feature.
        /// </summary>
        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.VendorOnly;

        protected override string FriendlyName => TextsIde.ExperimentalPanels_FriendlyName;

        protected override string Description => "Activates experimental panels";

        protected override bool IsEssential => false;
    }
}
