using System;


namespace Peldevio.ApplicationFramework.Features
{
    /// <summary>
    /// Provides a method to notify that the browsable-status (not project development time, but solution runtime) of the annotated property should depend on the initial state of the annotated feature instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class BrowsableOnFeatureAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowsableOnFeatureAttribute"/> class.
        /// </summary>
        /// <param name="featureType">The type of the feature that should be initially inspected.</param>
        /// <param name="browsableOnAccess">If <c>true</c>, the combination of a getter (if any) and setter (if any) with the same required security level is browsable. If <c>false</c> the entire property is browsable or not annotated accordingly to the state of the given feature instance.</param>
        /// <param name="followFeatureEnabled">If <c>true</c>, also follow <see cref="Core.Api.Feature.IFeature.IsEnabled"/> of the feature that has the type specified by the <paramref name="featureType"/> parameter. Otherwise, just follow <see cref="Core.Api.Feature.IFeature.IsBrandedFeature"/>.</param>
        public BrowsableOnFeatureAttribute(Type featureType, bool browsableOnAccess = true, bool followFeatureEnabled = false)
        {
            this.FeatureType = featureType;
            this.BrowsableOnAccess = browsableOnAccess;
            this.FollowFeatureEnabled = followFeatureEnabled;
        }

        /// <summary>
        /// Gets the type of the feature that should be initially inspected.
        /// </summary>
        public Type FeatureType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value that decides whether the property it is annotated to should only be browsable when both a getter and a setter are present and have the same required security level.
        /// </summary>
        public bool BrowsableOnAccess
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a value that decides whether only the <see cref="Core.Api.Feature.IFeature.IsBrandedFeature"/> property is honored or also the <see cref="Core.Api.Feature.IFeature.IsEnabled"/> property of the feature instance.
        /// </summary>
        public bool FollowFeatureEnabled
        {
            get;
            private set;
        }
    }
}
