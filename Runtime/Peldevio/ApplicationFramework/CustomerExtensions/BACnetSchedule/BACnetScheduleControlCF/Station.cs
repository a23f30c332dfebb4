/*
 * Groups a station's integer ID with a bindable list of its schedules; the list starts empty, and
 * assigning a new one does not move controls that are bound to the old list.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class Station {
        private BindingList<Schedule> schedules = new BindingList<Schedule>();
        private int id;

        public BindingList<Schedule> Schedules {
            get {
                return schedules;
            }
            set {
                schedules = value;
            }
        }

        public int ID {
            get {
                return id;
            }
            set {
                id = value;
            }
        }
    }
}
