namespace Peldevio.ApplicationFramework.Common.PlatformFactory
{
    /// <summary>
    ///   Platform factory sort order.
    /// </summary>
    public static class PlatformFactorySortOrder
    {
        #region  Constants

        /// <summary>
        ///   Standard feature.
        /// </summary>
        public const int Standard = 0;

        /// <summary>
        ///   Feature boosted.
        /// </summary>
        public const int FeatureBoosted = 1;

        #endregion
    }
}
