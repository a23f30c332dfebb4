// Stand-in for the licence-key (HASP) capacity resolver: there is no licence key here, so every reservation is refused (Missing).
using System;
using Core.Api.Event;
using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.LicenseResolverTools.License
{
    public class HaspResolver : ICapacityResolver
    {
        public HaspResolver(int productFeatureId, int tagLevelFeatureId)
        {
        }

        public ICapacityReservationStatusHolder GetCapacityReservationStatusHolder(int featureId, int capacityLevelToReserve)
        {
            return new RefusedReservation();
        }

        private sealed class RefusedReservation : ICapacityReservationStatusHolder
        {
            public event EventHandler<EventArgs<CommonLicenseStatus>> ReservationStatusChangedEventHandler;

            public CommonLicenseStatus InitialStatus => CommonLicenseStatus.Missing;
        }
    }
}
