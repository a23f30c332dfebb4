/*
 * Supplies start-up version-information text and a set of brand settings. Each text property reads
 * its strings from BrandToolResource every time it is read and joins them with
 * Environment.NewLine. The const members either pass values on from BrandConstants or hold their
 * own name as text.
 */
using Peldevio.ApplicationFramework.Common.Brand;

using System;

namespace Peldevio.ApplicationFramework.Common.Brand
{
    /// <summary>
    /// Project specific data
    /// </summary>
    public static class BrandVariables
    {
        public static string StartupVersionInfoTitle
        {
            // The title is returned as stored, with no line break added, unlike the summary
            // properties.
            get { return BrandToolResource.StartupVersionInfoText_Title; }
        }

        public static string StartupVersionInfoSummary
        {
            // Each summary ends in a line break, so joining the summaries one after another puts
            // each on its own line.
            get { return BrandToolResource.StartupVersionInfoText_Summary + Environment.NewLine; }
        }

        public static string StartupVersionInfoSummary1
        {
            get { return BrandToolResource.StartupVersionInfoText_Summary1 + Environment.NewLine; }
        }

        public static string StartupVersionInfoSummary2
        {
            get { return BrandToolResource.StartupVersionInfoText_Summary2 + Environment.NewLine; }
        }

        /// <summary>
        /// This takes its value from ShowUsersGuideLink, so it follows that setting.
        /// </summary>
        public const string ShowReferenceManualLink = BrandConstants.ShowUsersGuideLink;
        public const string ShowThirdPartyLicense = BrandConstants.ShowThirdPartyLicensesText;
        public const string ShowEulaDocumentation = BrandConstants.ShowEulaDocumentation;
        /// <summary>
        /// Like TrialDays, ShowImportModuleLicense and TransitionGuideVersion, this holds its own
        /// member name rather than a value from BrandConstants.
        /// </summary>
        public const string ShowTransitionGuideLink = "ShowTransitionGuideLink";
        public const string ShowImportModuleLicense = "ShowImportModuleLicense";
        public const string TrialDays = "TrialDays";
        public const string HelpBaseUrl = BrandConstants.HelpBaseUrl;
        public const string ReferenceManualVersion = BrandConstants.ReferenceManualVersion;
        public const string UserGuideVersion = BrandConstants.UserGuideVersion;
        public const string TransitionGuideVersion = "TransitionGuideVersion";

        public static string StartupVersionInfoText
        {
            get
            {
                // The text is built as a heading, a blank line, three items on separate lines, a
                // blank line, the bug-fix heading, a blank line, and the release-notes line, with
                // no line break at the end.
                return BrandToolResource.StartupVersionInfoText_RemovedDeprecated +
                        Environment.NewLine +
                        Environment.NewLine +
                        BrandToolResource.StartupVersionInfoText_RemovedDeprecated_1 +
                        Environment.NewLine +
                        BrandToolResource.StartupVersionInfoText_RemovedDeprecated_2 +
                        Environment.NewLine +
                        BrandToolResource.StartupVersionInfoText_RemovedDeprecated_3 +
                        Environment.NewLine +
                        Environment.NewLine +
                        BrandToolResource.StartupVersionInfoText_BugFixes +
                        Environment.NewLine +
                        Environment.NewLine +
                        BrandToolResource.StartupVersionInfoText_BugFixes_SeeReleaseNotes;
            }
        }
    }
}
