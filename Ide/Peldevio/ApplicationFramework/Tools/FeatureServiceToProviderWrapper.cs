/*
 * Implements IFeatureProvider by reading a lazily computed flag, which Lazy<bool> evaluates on
 * first access and then caches.
 */
using System;

namespace Peldevio.ApplicationFramework.Tools
{
    sealed internal class FeatureServiceToProviderWrapper : IFeatureProvider
    {
        private readonly Lazy<bool> _isDisableGapsFilteringFeatureActivatedLazy;

        public bool IsDisableGapsFilteringFeatureActivated { get { return _isDisableGapsFilteringFeatureActivatedLazy.Value; } }
    }
}
