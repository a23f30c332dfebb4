using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Transfer.Feature
{
    /// <summary>
    /// Secured feature for major/minor version control of the transfer.
    /// </summary>
    public class MajorMinorVersionControlFeature : SecuredFeature
    {
        private static readonly Guid FeatureId = new Guid("6C1F3C53-2B8E-4D8B-9E57-3D2F3E6A41B7");

        public MajorMinorVersionControlFeature() : base(false, true)
        {
        }

        protected override Guid InternalId => FeatureId;

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => TextsIde.MajorMinorVersionControlFeature_FriendlyName;

        protected override string Description => TextsIde.MajorMinorVersionControlFeature_Description;

        protected override bool IsEssential => false;
    }
}
