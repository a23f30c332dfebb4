/*
 * Implements IFeatureProvider with a gaps-filtering flag given at construction. The setter is
 * private and only the constructor calls it, so the value stays fixed for the life of the
 * instance.
 */
namespace Peldevio.ApplicationFramework.Tools
{
    sealed internal class FeatureProvider : IFeatureProvider
    {
        private bool _isDisableGapsFilteringFeatureActivated;

        public FeatureProvider(bool disableGapsFilteringFeatureActivated)
        {
            IsDisableGapsFilteringFeatureActivated = disableGapsFilteringFeatureActivated;
        }

        public bool IsDisableGapsFilteringFeatureActivated
        {
            get { return _isDisableGapsFilteringFeatureActivated; }
            private set { _isDisableGapsFilteringFeatureActivated = value; }
        }
    }
}
