/*
 * A secured, essential fast-logging feature with a fixed Guid and external identifier 1033. It
 * also holds the shortest allowed log interval and two panel-name lists. Static lookups test those
 * lists to decide whether a panel may fast-log to any storage or only to SD card.
 */
using System;
using System.Linq;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Features
{
    public class FastLoggingFeatureCF : SecuredFeature
    {
        /// <summary>
        /// The interval is in seconds and matches the millisecond constant below (0.05 s × 1000 =
        /// 50 ms), so the two must be changed together.
        /// </summary>
        public const double FastMinLogInterval = 0.05;
        public const int FastMinLogIntervalInMilliSeconds = 50;

        /// <summary>
        /// No name appears in both lists, so a panel from the SD-card list returns false from the
        /// any-storage check.
        /// </summary>
        private static readonly string[] FastLoggingApprovedToAnyStoragePanels = new[]
        {
            "PP/SP-088-FPC"
        };

        private static readonly string[] FastLoggingApprovedToSdCardStoragePanels = new[]
        {
            "ED/RP-C12-FPC-SXGA",
            "ED/RP-C15-FPC-SXGA",
            "ED/RP-C19-FPC-SXGA"
        };

        /// <summary>
        /// Held in a field so every read of InternalId on an instance returns the same value
        /// without parsing again.
        /// </summary>
        private readonly Guid id = new Guid("4065F01F-7EBA-4953-8D08-D046C3E7A9C9");

        public FastLoggingFeatureCF()
            : base(true, true)
        {
        }

        protected override string Description
        {
            get { return TextsCF.FastLoggingFeatureDescription; }
        }

        protected override int ExternalId
        {
            get { return 1033; }
        }

        protected override string FriendlyName
        {
            get { return TextsCF.FastLoggingFeatureFriendlyName; }
        }

        protected override Guid InternalId
        {
            get { return id; }
        }

        protected override bool IsEssential
        {
            get { return true; }
        }

        protected override SecurityLevel RequiredSecurityLevel
        {
            get { return SecurityLevel.Level1; }
        }

        public static bool IsFastLoggingToAnyStorageApprovedForPanelName(string panelName)
        {
            // Contains uses the default string equality, an exact case-sensitive match. A name
            // with different case or extra spaces is not approved, and a null name returns false.
            return FastLoggingApprovedToAnyStoragePanels.Contains(panelName);
        }

        public static bool IsFastLoggingToOnlySdCardStorageApprovedForPanelName(string panelName)
        {
            // Approval here allows only SD-card storage, so callers must check this apart from the
            // any-storage check.
            return FastLoggingApprovedToSdCardStoragePanels.Contains(panelName);
        }
    }
}
