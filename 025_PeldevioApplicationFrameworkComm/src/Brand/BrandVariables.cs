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
            get { return BrandToolResource.StartupVersionInfoText_Title; }
        }

        public static string StartupVersionInfoSummary
        {
            get { return BrandToolResource.StartupVersionInfoText_Summary + Environment.NewLine; }
        }

        public static string StartupVersionInfoText
        {
            get
            {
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
