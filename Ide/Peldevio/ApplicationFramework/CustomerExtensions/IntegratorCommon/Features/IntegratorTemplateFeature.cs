using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorCommon.Features
{
    /// <summary>
    /// Secured feature of the integrator's template author mode.
    /// </summary>
    public class IntegratorTemplateFeature : SecuredFeature
    {
        private static readonly Guid FeatureId = new Guid("375F57D6-A1A6-4FDA-A318-A1F35F789BFD");

        public IntegratorTemplateFeature() : base(false, true)
        {
        }

        protected override Guid InternalId => FeatureId;

        /// <summary>
        /// No external id for this feature is given anywhere: 0, which no licence grants.
        /// </summary>
        protected override int ExternalId => 0;

        protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.User;

        protected override string FriendlyName => IntegratorCommonTextsIde.IntegratorTemplateFeature_FriendlyName;

        protected override string Description => IntegratorCommonTextsIde.IntegratorTemplateFeature_Description;

        protected override bool IsEssential => false;
    }
}
