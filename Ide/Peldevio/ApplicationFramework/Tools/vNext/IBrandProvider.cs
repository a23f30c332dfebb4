/*
 * Two small providers: one gives the brand name, the other a feature flag.
 */
namespace Peldevio.ApplicationFramework.Tools.vNext
{
    public interface IBrandProvider
    {
        string BrandName { get; }
    }

    public interface IFeatureProvider
    {
        bool IsDisableGapsFilteringFeatureActivated { get; }
    }
}
