/*
 * Carries the byte station number along with an event, defaulting to 0 until it is set.
 */
using System;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class SchedulePropertiesEventArgs : EventArgs {
        byte station = 0;

        public byte Station {
            get { return station; }
            set { station = value; }
        }
    }
}
