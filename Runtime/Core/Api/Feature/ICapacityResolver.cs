using System.ComponentModel;

namespace Core.Api.Feature {
  /// <summary>
  /// Interface used by features which is capacity dependent.
  /// This called is invoked when a feature is to be reserved.
  /// </summary>
  public interface ICapacityResolver {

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
