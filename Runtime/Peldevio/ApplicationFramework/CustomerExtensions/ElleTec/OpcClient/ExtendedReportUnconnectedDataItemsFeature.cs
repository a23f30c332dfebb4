/*
 * Defines feature metadata and nothing else: a fixed GUID and numeric ID, the UserWithSecurity
 * level, localized name and description texts, and essential status, with no logic beyond
 * returning these values.
 */
using System;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.OpcClient
{
    ///<summary>
    ///Class ExtendedReportUnconnectedDataItemsFeature.
    ///</summary>
    public class ExtendedReportUnconnectedDataItemsFeature : SecuredFeature
    {
        #region Constructors

        /// <summary>
        ///Initializes a new instance of the ExtendedReportUnconnectedDataItemsFeature.
        /// </summary>
        public ExtendedReportUnconnectedDataItemsFeature() : base(true, true)
        {
        }

        #endregion

        #region Protected Properties

        protected override Guid InternalId
        {
            // The Guid is rebuilt from one constant string on every read, so it compares equal
            // each time.
            get { return new Guid("f2b0e4d8-ca4d-4e59-aa8e-1c86ab375b65"); }
        }

        protected override int ExternalId
        {
            // Differs from the 1011 and 1013 returned by the other features declared alongside it.
            get { return 1012; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.UserWithSecurity; }
        }

        protected override string FriendlyName
        {
            get { return TextsCF.ExtendedReportUnconnectedDataItemsFeature_FriendlyName; }
        }

        protected override string Description
        {
            get { return TextsCF.ExtendedReportUnconnectedDataItemsFeature_Description; }
        }

        protected override bool IsEssential
        {
            get { return true; }
        }

        #endregion
    }
}
