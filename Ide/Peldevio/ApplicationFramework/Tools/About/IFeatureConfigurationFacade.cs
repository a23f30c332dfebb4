namespace Peldevio.ApplicationFramework.Tools.About
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The features activated through the registry, as the feature configuration dialog shows and
    /// changes them.
    /// </summary>
    public interface IFeatureConfigurationFacade
    {
        IEnumerable<FeatureDto> GetActivatedFeaturesControlledByRegistry();

        bool FeatureRegistered(Guid featureId);

        bool FeatureActivated(Guid featureId);

        bool AddFeatureKey(Guid featureId);

        bool RemoveFeature(Guid featureId);

        event EventHandler<GuidEventArgs> FeaturesChanged;
    }
}
