namespace Core.Api.Feature {
  using System;
  using System.ComponentModel;

  /// <summary>
  /// A feature in the system
  /// </summary>
  public interface IFeature : INotifyPropertyChanged {
    /// <summary>
    /// Gets the name of the feature in
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets a value indicating whether the feature is enabled
    /// </summary>
    bool IsEnabled { get; }

    /// <summary>
    /// Gets a value indicating whether the feature is a runtime feature or not. Runtime features can be attributed with more specialized
    /// </summary>
    bool IsRuntimeFeature { get; }

    /// <summary>
    /// The type of the runtime feature if it is even possible that is not not IsRuntimeFeature. A non-IsRuntimeFeature should never
    /// give a type at all but return null.
    /// </summary>
    Type RuntimeFeatureType { get; }

    /// <summary>
    /// Gets a value indicating wether the feature is branded or not. Branded features are features that is only applicable for distributors to use.
    /// features that is branded should not be shown to an end user. 
    /// </summary>
    bool IsBrandedFeature { get; }
  }
} 
