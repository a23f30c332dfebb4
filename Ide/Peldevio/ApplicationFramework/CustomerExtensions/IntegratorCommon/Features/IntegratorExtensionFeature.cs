using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features
{
    /// <summary>
    /// Secured feature of the integrator's extension author mode.
    /// </summary>
    public class IntegratorExtensionFeature : SecuredFeature
    {
        private static readonly Guid FeatureId = new Guid("E92D8F06-E7C1-4100-ACD1-B020465C93E2");

        public IntegratorExtensionFeature() : base(false, true)
        {
        }

        protected override Guid InternalId => FeatureId;

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => IntegratorCommonTextsIde.IntegratorExtensionFeature_FriendlyName;

        protected override string Description => IntegratorCommonTextsIde.IntegratorExtensionFeature_Description;

        protected override bool IsEssential => false;
    }
}
