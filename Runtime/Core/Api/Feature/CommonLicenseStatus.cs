using System.ComponentModel;

namespace Core.Api.Feature {
  /// <summary>
  /// Describes the current license status for a capacity
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum CommonLicenseStatus {

    /// <summary>
    /// The license status is OK.
    /// </summary>
    Ok,

    /// <summary>
    /// This "unique" feature id is missing in the license file.
    /// </summary>
    Missing,

    /// <summary>
    /// The licens status is exceeded.
    /// </summary>
    Exceeded,

    /// <summary>
    /// A capacity reservation's answers as the PC runtime's licence service (LicenseService) reads them: only
    /// ReservationPossible grants the reservation.
    /// </summary>
    ReservationPossible,
    LimitationReached,
    DemoMode
  }
} 
