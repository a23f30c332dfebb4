/*
 * A secured feature flag that is essential and requires security level 1. Its internal identifier
 * is parsed from a resource string and its external identifier is the fixed number 1052.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Features
{
    public class AlarmDistributorAdditionalFeature : SecuredFeature
    {
        private readonly string friendlyName;
        private readonly string description;

        public AlarmDistributorAdditionalFeature() : base(true, true)
        {
        }

        protected override Guid InternalId
        {
            // A new Guid is parsed on every read. If the resource text is not in a Guid format,
            // the Guid constructor throws FormatException.
            get { return new Guid(TextsCF.AlarmDistributorFeatureInternalId); }
        }

        protected override int ExternalId
        {
            // This number must not collide with the external identifiers of other features, such
            // as 1033 and 1050 used elsewhere.
            get { return 1052; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.Level1; }
        }

        protected override string FriendlyName
        {
            get { return friendlyName; }
        }

        protected override string Description
        {
            get { return description; }
        }

        protected override bool IsEssential
        {
            get { return true; }
        }
    }
}
