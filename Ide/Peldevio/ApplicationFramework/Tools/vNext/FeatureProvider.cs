/*
 * Reports whether gap filtering is disabled from a flag given at construction; the private setter
 * is used only by the constructor, so the value stays fixed and no service is consulted.
 */
namespace Peldevio.ApplicationFramework.Tools.vNext;

internal sealed class FeatureProvider : IFeatureProvider
{
    private bool isDisableGapsFilteringFeatureActivated;

    public bool IsDisableGapsFilteringFeatureActivated
    {
        get
        {
            return this.isDisableGapsFilteringFeatureActivated;
        }
        private set
        {
            this.isDisableGapsFilteringFeatureActivated = value;
        }
    }

    public FeatureProvider(bool isDisableGapsFilteringFeatureActivated)
    {
        this.IsDisableGapsFilteringFeatureActivated = isDisableGapsFilteringFeatureActivated;
    }
}
