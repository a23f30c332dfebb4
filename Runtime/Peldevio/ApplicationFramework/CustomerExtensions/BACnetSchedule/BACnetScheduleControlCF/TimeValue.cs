/*
 * Pairs a time of day with a GenericBacnetValue, and writes both into a BACnetTimeValue, which is
 * exposed through bacnetTimeValue. The Time setter keeps only the hour, minute and second. The
 * Value setter stores the wrapper and copies its inner BacnetValue into btv.
 */
using System;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class TimeValue {
        private BACnetTimeValue btv;
        private GenericBacnetValue val;

        public DateTime Time {
            get {
                return btv.Time;
            }
            set {
                // For example, 14:30:15.500 on any date is stored as 1900-01-01 14:30:15, with the
                // date and milliseconds dropped.
                btv.Time = new DateTime(1900, 1, 1, value.Hour, value.Minute, value.Second);
            }
        }

        public GenericBacnetValue Value {
            get {
                return val;
            }
            set {
                val = value;
                btv.Value = value.Value;
            }
        }

        public BACnetTimeValue bacnetTimeValue {
            get {
                return btv;
            }
        }

        /// <summary>
        /// Defaults to the current time of day and an empty BacnetValue.
        /// </summary>
        public TimeValue() : this(DateTime.Now, new GenericBacnetValue(new BacnetValue())) {
        }

        public TimeValue(DateTime time, GenericBacnetValue value) {
            this.Time = time;
            this.Value = value;
        }

        public string TimeValueInformation {
            get {
                // A true boolean at eight o'clock gives "Time: 08:00:00  Value:1", because the
                // value's text comes from GenericBacnetValue.ToString.
                return "Time: " + Time.ToString("HH:mm:ss") + "  Value:" + Value;
            }
        }
    }
}
