/*
 * Integer constants naming two sort orders, Standard as 0 and FeatureBoosted as 1.
 */
namespace Peldevio.ApplicationFramework.PlatformFactory
{
    public static class PlatformFactorySortOrder
    {
        public const int Standard = 0;
        public const int FeatureBoosted = 1;
    }
}
