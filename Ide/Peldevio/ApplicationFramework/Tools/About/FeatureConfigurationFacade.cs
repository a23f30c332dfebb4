/*
 * Adapts the IDE feature security service for the About tool's feature configuration. It lists the
 * activated, registry-controlled features as FeatureDto objects and answers whether an ID is
 * registered or activated. It also adds or removes feature keys. Successful add and remove calls
 * raise FeaturesChanged with the affected ID, which the view model uses to rebuild its list.
 */
namespace Peldevio.ApplicationFramework.Tools.About
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Build.BuildManager.Implementations;
    using global::Core.Utilities.Assertion;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Security.Feature;

    internal class FeatureConfigurationFacade : IFeatureConfigurationFacade
    {
        private readonly IFeatureSecurityServiceIde featureSecurityServiceIde;
        /// <summary>
        /// Backing delegate for the custom FeaturesChanged event; AddFeatureKey and RemoveFeature
        /// fire it only after the service reports success.
        /// </summary>
        private EventHandler<GuidEventArgs> featuresChanged;

        public FeatureConfigurationFacade()
            : this(ServiceContainerCF.GetService<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// The parameterless constructor resolves the service from ServiceContainerCF; this
        /// overload accepts it directly and asserts it is not null.
        /// </summary>
        public FeatureConfigurationFacade(IFeatureSecurityServiceIde featureSecurityServiceIde)
        {
            Assert.IsNotNull(featureSecurityServiceIde, nameof(featureSecurityServiceIde));
            this.featureSecurityServiceIde = featureSecurityServiceIde;
        }

        public IEnumerable<FeatureDto> GetActivatedFeaturesControlledByRegistry()
        {
            // Branded features are included only while ShowBrandedFeaturesFeature is itself
            // activated; otherwise the non-branded list is used.
            var features = this.featureSecurityServiceIde.IsActivated(typeof(ShowBrandedFeaturesFeature))
                ? this.featureSecurityServiceIde.GetAllFeatures().OfType<ISecuredFeature>()
                : this.featureSecurityServiceIde.GetAllFeaturesNotBranded().OfType<ISecuredFeature>();

            // Keeps only activated features whose required security level is High, then copies id,
            // name, friendly name and description into DTOs. ToArray takes a snapshot so the
            // service is not queried again on each enumeration.
            features = features.Where(this.IsActivatedWithRegistry);
            return features
                .Select(feature => new FeatureDto(feature.InternalId, feature.Name, feature.FriendlyName, feature.Description))
                .ToArray();
        }

        public bool FeatureRegistered(Guid featureId)
        {
            // Registration only: an ID can be registered without being activated, which is why
            // FeatureActivated is a separate query.
            return this.featureSecurityServiceIde.FeatureExists(featureId);
        }

        public bool FeatureActivated(Guid featureId)
        {
            // Filters every secured feature down to the activated ones, then looks for a matching
            // InternalId. An unknown ID and a registered but inactive ID both return false.
            return this.featureSecurityServiceIde.GetAllFeatures()
                .OfType<ISecuredFeature>()
                .Where(feature => this.featureSecurityServiceIde.IsActivated(feature.GetType()))
                .Any(feature => feature.InternalId == featureId);
        }

        /// <summary>
        /// Empty GUIDs are rejected by assertion. A failed add returns false and raises no event,
        /// so listeners refresh only on real changes.
        /// </summary>
        public bool AddFeatureKey(Guid featureId)
        {
            Assert.IsTrue(featureId != Guid.Empty);
            var success = this.featureSecurityServiceIde.AddFeatureKey(featureId);
            if (success)
            {
                this.featuresChanged.Fire(this, new GuidEventArgs(featureId));
            }

            return success;
        }

        /// <summary>
        /// Mirrors AddFeatureKey: the service removes the feature, and FeaturesChanged is raised
        /// only when it reports success.
        /// </summary>
        public bool RemoveFeature(Guid featureId)
        {
            Assert.IsTrue(featureId != default(Guid));
            Assert.IsTrue(Guid.Empty != featureId);
            var success = this.featureSecurityServiceIde.RemoveFeature(featureId);
            if (success)
            {
                this.featuresChanged.Fire(this, new GuidEventArgs(featureId));
            }

            return success;
        }

        /// <summary>
        /// Explicit accessors route subscriptions to the private delegate so that only this class
        /// can raise the event.
        /// </summary>
        public event EventHandler<GuidEventArgs> FeaturesChanged
        {
            add => this.featuresChanged += value;
            remove => this.featuresChanged -= value;
        }

        private bool IsActivatedWithRegistry(ISecuredFeature arg)
        {
            return this.featureSecurityServiceIde.IsActivated(arg.GetType())
                   && arg.RequiredSecurityLevel == SecurityLevel.High; // SecurityLevelIde.Registry: a feature the registry (licence) activates needs High
        }
    }
}
