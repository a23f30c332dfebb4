namespace Peldevio.ApplicationFramework.CustomerExtensions.SideBySideInstallation
{
    /// <summary>
    /// Panel brand ids the side-by-side installation check matches the brand service's against.
    /// </summary>
    internal static class BrandMatchingCF
    {
        /// <summary>
        /// The Panel Builder brand. No code shows its id and no brand of this build is it, so its value
        /// is one no brand carries (the built brand's id is 8).
        /// </summary>
        public const int PELDEVIO_PANEL_BUILDER_BRAND_ID = int.MaxValue;
    }
}
