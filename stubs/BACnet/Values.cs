// Stand-in for System.IO.BACnet: the BACnet data types the schedule control builds, reads and edits.
using System.Collections.Generic;
using System.IO.BACnet.Serialize;

namespace System.IO.BACnet
{
    /// <summary>
    /// A value with the application tag it is encoded under.
    /// </summary>
    public struct BacnetValue
    {
        public BacnetApplicationTags Tag;
        public object Value;

        public BacnetValue(BacnetApplicationTags tag, object value)
        {
            Tag = tag;
            Value = value;
        }

        /// <summary>
        /// Takes the tag from the type of the value.
        /// </summary>
        public BacnetValue(object value)
        {
            Value = value;
            if (value == null)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL;
            else if (value is bool)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN;
            else if (value is uint || value is ushort || value is byte)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT;
            else if (value is int || value is short || value is sbyte)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT;
            else if (value is float)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL;
            else if (value is double)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE;
            else if (value is string)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING;
            else if (value is byte[])
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING;
            else if (value is Enum)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED;
            else if (value is DateTime)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE;
            else if (value is BacnetObjectId)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID;
            else if (value is BacnetDeviceObjectPropertyReference)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_DEVICE_OBJECT_PROPERTY_REFERENCE;
            else if (value is BACnetSpecialEvent)
                Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_SPECIAL_EVENT;
            else
                throw new ArgumentException("No BACnet type for " + value.GetType(), "value");
        }

        public override string ToString()
        {
            return Value == null ? "null" : Value.ToString();
        }
    }

    public struct BacnetObjectId
    {
        public BacnetObjectTypes type;
        public uint instance;

        public BacnetObjectId(BacnetObjectTypes type, uint instance)
        {
            this.type = type;
            this.instance = instance;
        }

        public BacnetObjectTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        public uint Instance
        {
            get { return instance; }
            set { instance = value; }
        }

        public override string ToString()
        {
            return type + ":" + instance;
        }
    }

    /// <summary>
    /// A property, and an element of it when it is an array.
    /// </summary>
    public struct BacnetPropertyReference
    {
        public uint propertyIdentifier;
        public uint propertyArrayIndex;

        public BacnetPropertyReference(uint id, uint arrayIndex)
        {
            propertyIdentifier = id;
            propertyArrayIndex = arrayIndex;
        }
    }

    /// <summary>
    /// A property of an object, optionally of an array element and on another device.
    /// </summary>
    public struct BacnetDeviceObjectPropertyReference
    {
        public BacnetObjectId objectIdentifier;
        public BacnetPropertyIds propertyIdentifier;
        public uint arrayIndex;
        public BacnetObjectId deviceIndentifier;

        public BacnetObjectId ObjectId
        {
            get { return objectIdentifier; }
            set { objectIdentifier = value; }
        }

        public BacnetPropertyIds PropertyId
        {
            get { return propertyIdentifier; }
            set { propertyIdentifier = value; }
        }
    }

    /// <summary>
    /// A date as BACnet holds it: the year less 1900, the month, the day (255: unspecified).
    /// </summary>
    public struct BacnetDate
    {
        public byte year;
        public byte month;
        public byte day;
        public byte wday;

        public BacnetDate(byte year, byte month, byte day)
        {
            this.year = year;
            this.month = month;
            this.day = day;
            wday = 255;
        }

        /// <summary>
        /// An unspecified date gives new DateTime(1, 1, 1).
        /// </summary>
        public DateTime toDateTime()
        {
            if (year == 255 || month == 255 || day == 255)
                return new DateTime(1, 1, 1);
            return new DateTime(year + 1900, month, day);
        }
    }

    public struct BacnetDateRange
    {
        public BacnetDate startDate;
        public BacnetDate endDate;

        public BacnetDateRange(BacnetDate start, BacnetDate end)
        {
            startDate = start;
            endDate = end;
        }
    }

    /// <summary>
    /// Month, week of the month and day of the week (255: any).
    /// </summary>
    public struct BacnetweekNDay
    {
        public byte month;
        public byte week;
        public byte wday;
    }

    /// <summary>
    /// A time of day and the value a schedule takes from it on.
    /// </summary>
    public struct BACnetTimeValue
    {
        public DateTime Time;
        public BacnetValue Value;

        public void ASN1encode(EncodeBuffer buffer)
        {
            ASN1.encode_application_time(buffer, Time);
            ASN1.bacapp_encode_application_data(buffer, Value);
        }
    }

    /// <summary>
    /// A calendar entry: its entries are BacnetDate, BacnetDateRange or BacnetweekNDay values.
    /// </summary>
    public struct BACnetCalendarEntry
    {
        public List<object> Entries;

        public void ASN1encode(EncodeBuffer buffer)
        {
            if (Entries == null)
                return;
            foreach (object entry in Entries)
            {
                if (entry is BacnetDate)
                {
                    ASN1.encode_tag(buffer, 0, true, 4);
                    ASN1.encode_bacnet_date(buffer, (BacnetDate)entry);
                }
                else if (entry is BacnetDateRange)
                {
                    var range = (BacnetDateRange)entry;
                    ASN1.encode_opening_tag(buffer, 1);
                    ASN1.encode_tag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE, false, 4);
                    ASN1.encode_bacnet_date(buffer, range.startDate);
                    ASN1.encode_tag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE, false, 4);
                    ASN1.encode_bacnet_date(buffer, range.endDate);
                    ASN1.encode_closing_tag(buffer, 1);
                }
                else if (entry is BacnetweekNDay)
                {
                    var weekNDay = (BacnetweekNDay)entry;
                    ASN1.encode_tag(buffer, 2, true, 3);
                    buffer.Add(weekNDay.month);
                    buffer.Add(weekNDay.week);
                    buffer.Add(weekNDay.wday);
                }
                else if (entry is BACnetCalendarEntry)
                {
                    ((BACnetCalendarEntry)entry).ASN1encode(buffer);
                }
            }
        }
    }

    /// <summary>
    /// An exception of a schedule: a period (a calendar entry, or a calendar object when
    /// IsPeriodObjectId), the time values that apply in it and its priority (1-16).
    /// </summary>
    public struct BACnetSpecialEvent
    {
        public BACnetCalendarEntry calendarEntry;
        public BacnetObjectId objectId;
        public bool IsPeriodObjectId;
        public List<BACnetTimeValue> timeValues;
        public BacnetValue Priority;

        public void ASN1encode(EncodeBuffer buffer)
        {
            if (IsPeriodObjectId)
            {
                ASN1.encode_context_object_id(buffer, 1, objectId.type, objectId.instance);
            }
            else
            {
                ASN1.encode_opening_tag(buffer, 0);
                calendarEntry.ASN1encode(buffer);
                ASN1.encode_closing_tag(buffer, 0);
            }

            ASN1.encode_opening_tag(buffer, 2);
            if (timeValues != null)
            {
                foreach (BACnetTimeValue timeValue in timeValues)
                    timeValue.ASN1encode(buffer);
            }
            ASN1.encode_closing_tag(buffer, 2);

            ASN1.encode_context_unsigned(buffer, 3, Priority.Value == null ? 16 : Convert.ToUInt32(Priority.Value));
        }
    }

    /// <summary>
    /// One record of a trend log: when, and the datum logged (Type is the datum's choice number).
    /// </summary>
    public struct BacnetLogRecord
    {
        public DateTime timestamp;
        public byte type;
        public BacnetValue value;
    }

    public struct BacnetReadAccessSpecification
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyReference> propertyReferences;
    }

    public struct BacnetPropertyValue
    {
        public BacnetPropertyReference property;
        public IList<BacnetValue> value;
    }

    public struct BacnetReadAccessResult
    {
        public BacnetObjectId objectIdentifier;
        public IList<BacnetPropertyValue> values;
    }
}
