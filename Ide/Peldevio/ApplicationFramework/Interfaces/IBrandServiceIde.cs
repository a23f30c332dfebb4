/*
 * Extends the brand service with IDE-side branding: product names and folders, a registry path,
 * the start button image, the startup version texts and title, the help base address with manual
 * and guide version strings, and switches for which links, license texts, trial mode and version
 * box the IDE shows. Every member is read-only, so all values come from the implementing brand.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBrandServiceIde : IBrandService
    {
        string RegistrationCodeSeed { get; }
        string DefaultProjectFolderName { get; }
        Image StartButtonImage { get; }
        string ExtendedDetailedProductName { get; }
        int ProductFeatureId { get; }
        string DetailedProductName { get; }
        string ProductFolderName { get; }
        string ProductFamilyRegistryPath { get; }
        bool ShowTransitionGuideLink { get; }
        bool ShowUsersGuideLink { get; }
        bool ShowThirdPartyLicensesText { get; }
        bool ShowImportModuleLicensesText { get; }
        bool ShowEulaDocumentation { get; }
        bool AllowTrialMode { get; }
        string StartupVersionInfoSummary { get; }
        string StartupVersionInfoSummary1 { get; }
        string StartupVersionInfoSummary2 { get; }
        string StartupVersionInfoText { get; }
        string StartupVersionInfoTitle { get; }
        bool ShowVersionInfoBox { get; }
        string HelpBaseUrl { get; }
        string ReferenceManualVersion { get; }
        string TransitionGuideVersion { get; }
        string UserGuideVersion { get; }
        /// <summary>
        /// The brand's id in the software store, which the about box asks for the installed version.
        /// </summary>
        string BrandId { get; }
    }
}
