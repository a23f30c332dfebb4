/*
 * Wraps a BacnetValue so that schedule values can be shown as text and compared with one another.
 * ToString shows a boolean as 1 or 0 and leaves every other tag to the wrapped value's own text.
 * isTagAndValueEqual first requires matching, non-zero tags, then unboxes both values to the CLR
 * type that the tag implies and compares them. The wrapped value can be replaced at any time
 * through Value.
 */
using System;
using System.IO.BACnet;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BACnetSchedule.BACnetScheduleControlCF {
    public class GenericBacnetValue {
        private BacnetValue _value;
        public GenericBacnetValue(BacnetValue value) {
            _value = value;
        }

        public BacnetValue Value {
            get {
                return _value;
            }
            set {
                _value = value;
            }
        }

        public override string ToString() {
            switch (_value.Tag) {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    try {
                        // Convert.ToUInt32 maps true to 1 and false to 0, so a boolean shows as
                        // "1" or "0"; if the cast fails, the exception is swallowed and the code
                        // falls through to the default text.
                        uint res = Convert.ToUInt32((bool)_value.Value);
                        return res.ToString();
                    } catch (Exception) {
                    }
                    break;
            }
            return _value.ToString();
        }

        /// <summary>
        /// Returns if the two are equal by comparing the Tag and Value properties
        /// </summary>
        /// <param name="other">Other value to be compared</param>
        public bool isTagAndValueEqual(GenericBacnetValue other) {
            // A tag of zero never counts as equal, even when both sides carry it.
            if (!(_value.Tag == other._value.Tag && _value.Tag != 0)) {
                return false;
            }
            // Each case unboxes both sides to the type for its tag, so a boxed value of another
            // type throws here; tags outside these six always return false.
            switch (_value.Tag) {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    return (bool)_value.Value == (bool)other.Value.Value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    return (float)_value.Value == (float)other.Value.Value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    return (double)_value.Value == (double)other.Value.Value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    return (int)_value.Value == (int)other.Value.Value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    return (uint)_value.Value == (uint)other.Value.Value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    return (uint)_value.Value == (uint)other.Value.Value;
                default:
                    return false;
            }
        }
    }
}
