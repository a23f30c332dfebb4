using System;

namespace Core.Api.Feature {
  /// <summary>
  /// An attribute used to specify that a runtime feature is not able to reside in the same project with the specified feature
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class MutuallyExclusiveFeatureAttribute : Attribute {

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="featureIncompatibleWith">type of feature this feature is incompatible with </param>
    public MutuallyExclusiveFeatureAttribute(Type featureIncompatibleWith) {
      // Null is accepted; AllowMultiple lets a feature list several incompatible features.
      FeatureIncompatibleWith = featureIncompatibleWith;
    }

    /// <summary>
    /// type of feature the runtime feature in question is incompatible with
    /// </summary>
    public Type FeatureIncompatibleWith { get; private set; }
  }
} 
