using System;
using System.ComponentModel;

namespace Core.Api.Feature {

  /// <summary>
  /// Service that makes it possible to secure which features to allow of deny in an application
  /// </summary>
  public interface IFeatureSecurityService {
    /// <summary>
    /// True if the feature are enabled otherwise false
    /// </summary>
    bool IsActivated<TTypeOfFeature>() where TTypeOfFeature : IFeature;
    
    /// <summary>
    /// True if the feature are enabled otherwise false
    /// </summary>
    bool IsActivated(Type typeOfFeature);

    /// <summary>
    /// Get the feature if the property IsEnabled get set to true. Especially nice to evaluate via:
    /// IFeatureSecurityService.Feature{TtypeOfFeature} when that is true.
    /// </summary>
    SecuredFeatureResult Feature<TTypeOfFeature>() where TTypeOfFeature : ISecuredFeature;

    /// <summary>
    /// Get the feature if the property IsEnabled get set to true.
    /// </summary>
    SecuredFeatureResult Feature(Type typeOfFeature);

    /// <summary>
    /// Register a feature to be taken into account.
    /// </summary>
    /// <param name="feature">Feature to register</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void Register(IFeature feature);

    /// <summary>
    /// Register a resolver to capacity on license level
    /// </summary>
    /// <param name="resolver">the resolver to register</param>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void RegisterCapacityResolver(ICapacityResolver resolver);

    /// <summary>
    /// Reserve capacity and subscribe to changes in the license status.
    /// </summary>
    /// <param name="featureId">registered id for the capacity that should be capacity resolved.</param>
    /// <param name="capacityLevelToReserve">the capacity level which is evaluated for a specific featureid</param>
    /// <returns></returns>
    [EditorBrowsable(EditorBrowsableState.Never)]
    ICapacityReservationStatusHolder GetCapacityReservationStatusHolder(int featureId, int capacityLevelToReserve);
  }
}
