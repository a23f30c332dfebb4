/*
 * Builds the main window's caption from a requested format. Short and Long both produce the
 * product name, and LongWithPath puts the project name and " - " in front of it. An unregistered
 * product gets a bracketed trial marker appended in every format. Each service is fetched from the
 * container on every property access rather than being cached. An unmatched format value yields
 * only the license part.
 */
using System.Text;

using Core.Api.Service;

using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.WindowManager
{
    public static class CaptionTextHelper
    {
        private static IBrandServiceIde BrandService => ServiceContainerCF.GetService<IBrandServiceIde>();
        private static IRegistrationService RegistrationService => ServiceContainerCF.GetService<IRegistrationService>();
        /// <summary>
        /// Resolved with GetServiceSafe, unlike the other two services, and null-checked before use
        /// in AppendProjectName.
        /// </summary>
        private static IProjectManager ProjectManagerService => ServiceContainerCF.GetServiceSafe<IProjectManager>();

        public static string GetCaptionText(CaptionTextFormat captionTextFormat)
        {
            var builder = new StringBuilder();

            if (captionTextFormat == CaptionTextFormat.Short)
            {
                AppendProductName(ref builder);
            }
            else if (captionTextFormat == CaptionTextFormat.Long)
            {
                AppendProductName(ref builder);
            }
            else if (captionTextFormat == CaptionTextFormat.LongWithPath)
            {
                // Project goes first, giving a caption such as "Proj - <product name> [<trial
                // text>]" for an unregistered product.
                AppendProjectName(ref builder);
                AppendProductName(ref builder);
            }

            AppendLicenseInformation(ref builder);

            return builder.ToString();
        }

        private static void AppendProjectName(ref StringBuilder builder)
        {
            // With no project manager, both the name and the " - " separator are skipped, so the
            // caption starts with the product name.
            if (ProjectManagerService != null)
            {
                builder.Append(ProjectManagerService.Project.Name);
                builder.Append(" - ");
            }
        }

        private static void AppendProductName(ref StringBuilder builder)
        {
            builder.Append(BrandService.ExtendedDetailedProductName);
        }

        private static void AppendLicenseInformation(ref StringBuilder builder)
        {
            // Registered products get no suffix at all.
            if (!RegistrationService.IsProductRegistered)
                builder.Append(" [" + TextsIde.CaptionTextHelper_Trial + "]");
        }
    }
}
