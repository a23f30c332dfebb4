using System;

namespace Peldevio.ApplicationFramework.Common.Utilities.Features
{
    /// <summary> Specifies a feature to change the browseable behaviour. </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class BrowsableOnFeatureAttribute : Attribute
    {
        public BrowsableOnFeatureAttribute(Type featureType, bool browsableOnAccess = true, bool followFeatureEnabled = false)
        {
            FeatureType = featureType;
            BrowsableOnAccess = browsableOnAccess;
            FollowFeatureEnabled = followFeatureEnabled;
        }

        /// <summary> Gets the types of the feature that controls the browseable state.</summary>
        public Type FeatureType { get; private set; }
        /// <summary> Gets a value indicating whether the symbol is browsable if a certain member is accessed.</summary>
        public bool BrowsableOnAccess { get; private set; }
        /// <summary> Gets a value indicating whether the symbol should follow the feature enabled status.</summary>
        public bool FollowFeatureEnabled { get; private set; }
    }
}
