using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation
{
    /// <summary>
    /// A secured feature on IDE-side to check the correct key/lin-file
    /// </summary>
    public class SideBySideInstallationInfoFeature : SecuredFeature
    {
        /// <summary>
        /// Creates a new IDE-side feature of the type SideBySideInstallationInfo
        /// </summary>
        public SideBySideInstallationInfoFeature() :
            base(true, false)
        {
        }

        #region overrides
        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.FeatureBase.InternalId" />
        /// </summary>
        protected override Guid InternalId
        {
            get
            {
                // A fresh Guid is parsed from the shared constant on each read, so a malformed
                // constant throws here rather than at construction.
                return new Guid(Guids.ExtensionSideBySideInstallationFeatureGuid);
            }
        }

        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.FeatureBase.ExternalId" />
        /// </summary>
        protected override int ExternalId
        {
            get
            {
                // The numeric id comes from the shared Features enum and has to stay matched with
                // the Guid above.
                return (int)Features.ExtensionSideBySideInstallationFeature;
            }
        }

        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.SecuredFeature.RequiredSecurityLevel" />
        /// </summary>
        protected override SecurityLevel RequiredSecurityLevel
        {
            get
            {
                // AlwaysLicensed ties this feature to a valid key or lin file instead of any lower
                // security level: the licence level, High.
                return SecurityLevel.High;
            }
        }

        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.FeatureBase.FriendlyName" />
        /// </summary>
        protected override string FriendlyName
        {
            get
            {
                return TextsIde.SideBySideInstallationInfoFeature_FriendlyName;
            }
        }

        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.FeatureBase.Description" />
        /// </summary>
        protected override string Description
        {
            get
            {
                return TextsIde.SideBySideInstallationInfoFeature_Description;
            }
        }

        /// <summary>
        /// <see cref="Peldevio.ApplicationFramework.Common.Features.FeatureBase.IsEssential" />
        /// </summary>
        protected override bool IsEssential
        {
            get
            {
                // Marked essential, so it is treated as a required feature rather than an optional
                // one.
                return true;
            }
        }
        #endregion overrides
    }
}
