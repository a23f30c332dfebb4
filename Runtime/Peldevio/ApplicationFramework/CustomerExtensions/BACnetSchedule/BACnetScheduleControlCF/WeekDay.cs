/*
 * Holds a named day and a bindable list of time values for that day; deepCopy builds a new WeekDay
 * with its own list and its own TimeValue objects.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class WeekDay {
        private BindingList<TimeValue> times;
        private string name;

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }
        public WeekDay() {
            times = new BindingList<TimeValue>();
        }

        public BindingList<TimeValue> Times {
            get {
                return times;
            }
            set {
                times = value;
            }
        }

        /// <summary>
        /// Each TimeValue is rebuilt from its Time and Value, but the GenericBacnetValue wrapper is
        /// assigned by reference, so the copy and the original share it.
        /// </summary>
        public WeekDay deepCopy() {
            WeekDay res = new WeekDay();
            res.Name = this.Name;
            res.Times = new BindingList<TimeValue>();
            foreach (TimeValue tv in this.Times) {
                // The parameterless constructor first sets DateTime.Now and an empty value; both
                // are overwritten on the next two lines.
                TimeValue newTimeValue = new TimeValue();
                newTimeValue.Time = tv.Time;
                newTimeValue.Value = tv.Value;
                res.Times.Add(newTimeValue);
            }
            return res;
        }
    }
}
