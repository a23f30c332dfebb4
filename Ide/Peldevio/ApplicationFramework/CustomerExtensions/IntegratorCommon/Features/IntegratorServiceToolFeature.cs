using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features
{
    /// <summary>
    /// Secured feature of the integrator's service tool mode.
    /// </summary>
    public class IntegratorServiceToolFeature : SecuredFeature
    {
        private static readonly Guid FeatureId = new Guid("DD21D1A0-F007-46E2-B4F5-9D8DE0F478E2");

        public IntegratorServiceToolFeature() : base(false, true)
        {
        }

        protected override Guid InternalId => FeatureId;

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => IntegratorCommonTextsIde.IntegratorServiceToolFeature_FriendlyName;

        protected override string Description => IntegratorCommonTextsIde.IntegratorServiceToolFeature_Description;

        protected override bool IsEssential => false;
    }
}
