using System;
using System.ComponentModel;
using Core.Api.Event;

namespace Core.Api.Feature {
  /// <summary>
  /// Hold information about the current capacity resevation status and allows
  /// to subscribe to changes in the reservation status.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public interface ICapacityReservationStatusHolder {
    /// <summary>
    /// event is raised whenever the reservation status is updated with a new value.
    /// </summary>
    event EventHandler<EventArgs<CommonLicenseStatus>> ReservationStatusChangedEventHandler;

    /// <summary>
    /// Evaluates the reservation status for this capacity level when this holder us first initalized.
    /// </summary>
    CommonLicenseStatus InitialStatus { get; }
  }
} 
