/*
 * Declares the feature under which ExtendedDemoTimeLicenseServiceCF is registered, with a fixed
 * GUID and numeric ID, localized texts, no required security level and non-essential status.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ExtendedDemoTime.License
{
    ///<summary>
    ///Class ExtendedDemoTimeFeature.
    ///</summary>
    public class ExtendedDemoTimeFeature : SecuredFeature
    {
        #region Constructors

        /// <summary>
        ///Initializes a new instance of the ExtendedDemoTimeFeature.
        /// </summary>
        public ExtendedDemoTimeFeature() : base(true, true)
        {
        }

        #endregion

        #region Protected Properties

        protected override Guid InternalId
        {
            // Parsed afresh from the constant on each read; the resulting value stays the same.
            get { return new Guid("0c65e0cc-1878-4209-a840-6a617d9640df"); }
        }

        protected override int ExternalId
        {
            get { return 1011; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.NoSecurity; }
        }

        protected override string FriendlyName
        {
            get { return TextsCF.ExtendedDemoLicenceFeature_FriendlyName; }
        }

        protected override string Description
        {
            get { return TextsCF.ExtendedDemoLicenseFeature_Description; }
        }

        protected override bool IsEssential
        {
            // The only feature among these that returns false here.
            get { return false; }
        }

        #endregion
    }
}
