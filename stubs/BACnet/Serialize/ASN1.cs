// Stand-in for System.IO.BACnet.Serialize.ASN1: BACnet's encoding of tagged values (tag octet: tag number, class, length/value/type), of its primitive types and of the constructed values a schedule holds.
using System.Collections.Generic;
using System.Text;

namespace System.IO.BACnet.Serialize
{
    public static class ASN1
    {
        /// <summary>
        /// The array index meaning "the whole property".
        /// </summary>
        public const uint BACNET_ARRAY_ALL = 0xFFFFFFFF;

        #region Encoding

        public static void encode_tag(EncodeBuffer buffer, byte tagNumber, bool contextSpecific, uint lenValueType)
        {
            int first = (contextSpecific ? 0x08 : 0) | (tagNumber <= 14 ? tagNumber << 4 : 0xF0) | (lenValueType <= 4 ? (int)lenValueType : 5);
            buffer.Add((byte)first);
            if (tagNumber > 14)
                buffer.Add(tagNumber);
            if (lenValueType <= 4)
                return;
            if (lenValueType <= 253)
            {
                buffer.Add((byte)lenValueType);
            }
            else if (lenValueType <= 65535)
            {
                buffer.Add(254);
                buffer.Add(BigEndian(lenValueType, 2), 2);
            }
            else
            {
                buffer.Add(255);
                buffer.Add(BigEndian(lenValueType, 4), 4);
            }
        }

        public static void encode_opening_tag(EncodeBuffer buffer, byte tagNumber)
        {
            EncodeConstructedTag(buffer, tagNumber, 6);
        }

        public static void encode_closing_tag(EncodeBuffer buffer, byte tagNumber)
        {
            EncodeConstructedTag(buffer, tagNumber, 7);
        }

        public static void encode_application_unsigned(EncodeBuffer buffer, uint value)
        {
            EncodePrimitive(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, false, UnsignedBytes(value));
        }

        public static void encode_application_signed(EncodeBuffer buffer, int value)
        {
            EncodePrimitive(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, false, SignedBytes(value));
        }

        public static void encode_application_enumerated(EncodeBuffer buffer, uint value)
        {
            EncodePrimitive(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, false, UnsignedBytes(value));
        }

        /// <summary>
        /// An application boolean holds its value in the tag octet.
        /// </summary>
        public static void encode_application_boolean(EncodeBuffer buffer, bool value)
        {
            encode_tag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, false, value ? 1u : 0u);
        }

        /// <summary>
        /// new DateTime(1, 1, 1) is sent as the unspecified date (every octet 255).
        /// </summary>
        public static void encode_application_date(EncodeBuffer buffer, DateTime value)
        {
            encode_tag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE, false, 4);
            if (value.Ticks == 0)
            {
                encode_bacnet_date(buffer, new BacnetDate(255, 255, 255));
                return;
            }

            var date = new BacnetDate((byte)(value.Year - 1900), (byte)value.Month, (byte)value.Day);
            // Monday is 1, Sunday 7.
            date.wday = (byte)(value.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)value.DayOfWeek);
            encode_bacnet_date(buffer, date);
        }

        public static void encode_bacnet_date(EncodeBuffer buffer, BacnetDate value)
        {
            buffer.Add(value.year);
            buffer.Add(value.month);
            buffer.Add(value.day);
            buffer.Add(value.wday);
        }

        public static void encode_application_time(EncodeBuffer buffer, DateTime value)
        {
            encode_tag(buffer, (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME, false, 4);
            buffer.Add((byte)value.Hour);
            buffer.Add((byte)value.Minute);
            buffer.Add((byte)value.Second);
            buffer.Add((byte)(value.Millisecond / 10));
        }

        public static void encode_context_object_id(EncodeBuffer buffer, byte tagNumber, BacnetObjectTypes type, uint instance)
        {
            EncodePrimitive(buffer, tagNumber, true, ObjectIdBytes(type, instance));
        }

        public static void encode_context_enumerated(EncodeBuffer buffer, byte tagNumber, uint value)
        {
            EncodePrimitive(buffer, tagNumber, true, UnsignedBytes(value));
        }

        public static void encode_context_unsigned(EncodeBuffer buffer, byte tagNumber, uint value)
        {
            EncodePrimitive(buffer, tagNumber, true, UnsignedBytes(value));
        }

        /// <summary>
        /// Encodes a value under its application tag; a property reference or a special event as
        /// the sequence of context tagged fields it is.
        /// </summary>
        public static void bacapp_encode_application_data(EncodeBuffer buffer, BacnetValue value)
        {
            switch (value.Tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    encode_tag(buffer, 0, false, 0);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    encode_application_boolean(buffer, Convert.ToBoolean(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                    encode_application_unsigned(buffer, Convert.ToUInt32(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    encode_application_signed(buffer, Convert.ToInt32(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    EncodePrimitive(buffer, (byte)value.Tag, false, Reverse(BitConverter.GetBytes(Convert.ToSingle(value.Value))));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    EncodePrimitive(buffer, (byte)value.Tag, false, Reverse(BitConverter.GetBytes(Convert.ToDouble(value.Value))));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING:
                    EncodePrimitive(buffer, (byte)value.Tag, false, (byte[])value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    // Character set 0: UTF-8.
                    byte[] text = Encoding.UTF8.GetBytes((string)value.Value);
                    encode_tag(buffer, (byte)value.Tag, false, (uint)text.Length + 1);
                    buffer.Add(0);
                    buffer.Add(text, text.Length);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    encode_application_enumerated(buffer, Convert.ToUInt32(value.Value));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    encode_application_date(buffer, (DateTime)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    encode_application_time(buffer, (DateTime)value.Value);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                    var objectId = (BacnetObjectId)value.Value;
                    EncodePrimitive(buffer, (byte)value.Tag, false, ObjectIdBytes(objectId.type, objectId.instance));
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DEVICE_OBJECT_PROPERTY_REFERENCE:
                    var reference = (BacnetDeviceObjectPropertyReference)value.Value;
                    encode_context_object_id(buffer, 0, reference.objectIdentifier.type, reference.objectIdentifier.instance);
                    encode_context_enumerated(buffer, 1, (uint)reference.propertyIdentifier);
                    if (reference.arrayIndex != BACNET_ARRAY_ALL)
                        encode_context_unsigned(buffer, 2, reference.arrayIndex);
                    if (reference.deviceIndentifier.type == BacnetObjectTypes.OBJECT_DEVICE)
                        encode_context_object_id(buffer, 3, reference.deviceIndentifier.type, reference.deviceIndentifier.instance);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SPECIAL_EVENT:
                    ((BACnetSpecialEvent)value.Value).ASN1encode(buffer);
                    break;
                default:
                    throw new ArgumentException("Cannot encode a value tagged " + value.Tag, "value");
            }
        }

        public static void encode_read_access_specification(EncodeBuffer buffer, BacnetReadAccessSpecification value)
        {
            encode_context_object_id(buffer, 0, value.objectIdentifier.type, value.objectIdentifier.instance);
            encode_opening_tag(buffer, 1);
            foreach (BacnetPropertyReference reference in value.propertyReferences)
            {
                encode_context_enumerated(buffer, 0, reference.propertyIdentifier);
                if (reference.propertyArrayIndex != BACNET_ARRAY_ALL)
                    encode_context_unsigned(buffer, 1, reference.propertyArrayIndex);
            }
            encode_closing_tag(buffer, 1);
        }

        #endregion

        #region Decoding

        public static bool IS_OPENING_TAG(byte b)
        {
            return (b & 0x07) == 6;
        }

        public static bool IS_CLOSING_TAG(byte b)
        {
            return (b & 0x07) == 7;
        }

        public static bool IS_CONTEXT_SPECIFIC(byte b)
        {
            return (b & 0x08) == 0x08;
        }

        /// <summary>
        /// Returns the length of the tag number part of a tag (1, or 2 for an extended number).
        /// </summary>
        public static int decode_tag_number(byte[] buffer, int offset, out byte tagNumber)
        {
            if ((buffer[offset] & 0xF0) == 0xF0)
            {
                tagNumber = buffer[offset + 1];
                return 2;
            }

            tagNumber = (byte)(buffer[offset] >> 4);
            return 1;
        }

        /// <summary>
        /// Returns the length of the whole tag; value is the content length (0 for an opening or
        /// closing tag, the value itself for an application boolean).
        /// </summary>
        public static int decode_tag_number_and_value(byte[] buffer, int offset, out byte tagNumber, out uint value)
        {
            int len = decode_tag_number(buffer, offset, out tagNumber);
            int lvt = buffer[offset] & 0x07;
            if (lvt == 5)
            {
                byte extended = buffer[offset + len++];
                if (extended == 254)
                {
                    decode_unsigned(buffer, offset + len, 2, out value);
                    len += 2;
                }
                else if (extended == 255)
                {
                    decode_unsigned(buffer, offset + len, 4, out value);
                    len += 4;
                }
                else
                {
                    value = extended;
                }
            }
            else
            {
                value = lvt >= 6 ? 0u : (uint)lvt;
            }

            return len;
        }

        public static bool decode_is_context_tag(byte[] buffer, int offset, byte tagNumber)
        {
            decode_tag_number(buffer, offset, out byte number);
            return IS_CONTEXT_SPECIFIC(buffer[offset]) && number == tagNumber;
        }

        public static bool decode_is_opening_tag_number(byte[] buffer, int offset, byte tagNumber)
        {
            return IS_OPENING_TAG(buffer[offset]) && decode_is_context_tag(buffer, offset, tagNumber);
        }

        public static bool decode_is_closing_tag_number(byte[] buffer, int offset, byte tagNumber)
        {
            return IS_CLOSING_TAG(buffer[offset]) && decode_is_context_tag(buffer, offset, tagNumber);
        }

        public static int decode_unsigned(byte[] buffer, int offset, uint len, out uint value)
        {
            value = 0;
            for (int i = 0; i < len; i++)
                value = (value << 8) | buffer[offset + i];
            return (int)len;
        }

        public static int decode_signed(byte[] buffer, int offset, uint len, out int value)
        {
            value = len > 0 && (buffer[offset] & 0x80) != 0 ? -1 : 0;
            for (int i = 0; i < len; i++)
                value = (value << 8) | buffer[offset + i];
            return (int)len;
        }

        public static int decode_enumerated(byte[] buffer, int offset, uint len, out uint value)
        {
            return decode_unsigned(buffer, offset, len, out value);
        }

        public static int decode_object_id(byte[] buffer, int offset, out BacnetObjectTypes type, out uint instance)
        {
            decode_unsigned(buffer, offset, 4, out uint value);
            type = (BacnetObjectTypes)((value >> 22) & 0x3FF);
            instance = value & 0x3FFFFF;
            return 4;
        }

        public static int decode_bacnet_date(byte[] buffer, int offset, out BacnetDate value)
        {
            value = new BacnetDate(buffer[offset], buffer[offset + 1], buffer[offset + 2]);
            value.wday = buffer[offset + 3];
            return 4;
        }

        /// <summary>
        /// Decodes the value that follows an application tag (its tag and content length given);
        /// returns the number of content bytes.
        /// </summary>
        public static int bacapp_decode_data(byte[] buffer, int offset, int maxOffset, BacnetApplicationTags tag, uint len, out BacnetValue value)
        {
            object decoded;
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    value = new BacnetValue(tag, null);
                    return 0;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    value = new BacnetValue(tag, len > 0);
                    return 0;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    decode_unsigned(buffer, offset, len, out uint unsignedValue);
                    decoded = unsignedValue;
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    decode_signed(buffer, offset, len, out int signedValue);
                    decoded = signedValue;
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    decoded = BitConverter.ToSingle(Reverse(Slice(buffer, offset, 4)), 0);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    decoded = BitConverter.ToDouble(Reverse(Slice(buffer, offset, 8)), 0);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    decoded = DecodeCharacterString(buffer, offset, (int)len);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    decode_bacnet_date(buffer, offset, out BacnetDate date);
                    decoded = ToDateTime(date);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    // An unspecified field (255) counts as 0.
                    decoded = new DateTime(1, 1, 1, Field(buffer[offset], 23), Field(buffer[offset + 1], 59), Field(buffer[offset + 2], 59), Field(buffer[offset + 3], 99) * 10);
                    break;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                    decode_object_id(buffer, offset, out BacnetObjectTypes type, out uint instance);
                    decoded = new BacnetObjectId(type, instance);
                    break;
                default:
                    // Octet and bit strings: their bytes.
                    decoded = Slice(buffer, offset, (int)len);
                    break;
            }

            value = new BacnetValue(tag, decoded);
            return (int)len;
        }

        /// <summary>
        /// Decodes an application tagged value; returns its length, or -1 for a context tag.
        /// </summary>
        public static int bacapp_decode_application_data(byte[] buffer, int offset, int maxOffset, out BacnetValue value)
        {
            value = new BacnetValue();
            if (offset >= maxOffset || IS_CONTEXT_SPECIFIC(buffer[offset]))
                return -1;
            int len = decode_tag_number_and_value(buffer, offset, out byte tag, out uint lenValue);
            return len + bacapp_decode_data(buffer, offset + len, maxOffset, (BacnetApplicationTags)tag, lenValue, out value);
        }

        /// <summary>
        /// Decodes the values of a property up to the closing tag of the given number: application
        /// tagged values, or the constructed values of an exception schedule or of a list of
        /// object property references. Returns the length, or -1 where the data does not decode.
        /// </summary>
        public static int decode_property_values(byte[] buffer, int offset, int maxOffset, BacnetPropertyIds property, byte closingTagNumber, IList<BacnetValue> values)
        {
            int len = 0;
            while (offset + len < maxOffset && !decode_is_closing_tag_number(buffer, offset + len, closingTagNumber))
            {
                int l;
                if (property == BacnetPropertyIds.PROP_EXCEPTION_SCHEDULE)
                {
                    l = decode_special_event(buffer, offset + len, maxOffset, out BACnetSpecialEvent specialEvent);
                    values.Add(new BacnetValue(specialEvent));
                }
                else if (property == BacnetPropertyIds.PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES)
                {
                    l = decode_device_obj_property_ref(buffer, offset + len, maxOffset, out BacnetDeviceObjectPropertyReference reference);
                    values.Add(new BacnetValue(reference));
                }
                else
                {
                    l = bacapp_decode_application_data(buffer, offset + len, maxOffset, out BacnetValue value);
                    values.Add(value);
                }

                if (l < 0)
                    return -1;
                len += l;
            }

            return offset + len < maxOffset ? len : -1;
        }

        public static int decode_special_event(byte[] buffer, int offset, int maxOffset, out BACnetSpecialEvent value)
        {
            value = new BACnetSpecialEvent
            {
                calendarEntry = new BACnetCalendarEntry { Entries = new List<object>() },
                timeValues = new List<BACnetTimeValue>(),
                Priority = new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, 16u)
            };
            int len = 0;
            byte tag;
            uint lenValue;
            if (decode_is_opening_tag_number(buffer, offset, 0))
            {
                len++;
                if (decode_is_opening_tag_number(buffer, offset + len, 1))
                {
                    len++;
                    len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                    len += decode_bacnet_date(buffer, offset + len, out BacnetDate start);
                    len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                    len += decode_bacnet_date(buffer, offset + len, out BacnetDate end);
                    if (!decode_is_closing_tag_number(buffer, offset + len, 1))
                        return -1;
                    len++;
                    value.calendarEntry.Entries.Add(new BacnetDateRange(start, end));
                }
                else
                {
                    len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                    if (tag == 0)
                    {
                        decode_bacnet_date(buffer, offset + len, out BacnetDate date);
                        value.calendarEntry.Entries.Add(date);
                    }
                    else if (tag == 2)
                    {
                        value.calendarEntry.Entries.Add(new BacnetweekNDay { month = buffer[offset + len], week = buffer[offset + len + 1], wday = buffer[offset + len + 2] });
                    }
                    else
                    {
                        return -1;
                    }
                    len += (int)lenValue;
                }

                if (!decode_is_closing_tag_number(buffer, offset + len, 0))
                    return -1;
                len++;
            }
            else if (IsContextPrimitive(buffer, offset, 1))
            {
                len += decode_tag_number_and_value(buffer, offset, out tag, out lenValue);
                len += decode_object_id(buffer, offset + len, out value.objectId.type, out value.objectId.instance);
                value.IsPeriodObjectId = true;
            }
            else
            {
                return -1;
            }

            if (!decode_is_opening_tag_number(buffer, offset + len, 2))
                return -1;
            len++;
            while (!decode_is_closing_tag_number(buffer, offset + len, 2))
            {
                int l = bacapp_decode_application_data(buffer, offset + len, maxOffset, out BacnetValue time);
                if (l < 0 || time.Tag != BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME)
                    return -1;
                len += l;
                l = bacapp_decode_application_data(buffer, offset + len, maxOffset, out BacnetValue timeValue);
                if (l < 0)
                    return -1;
                len += l;
                value.timeValues.Add(new BACnetTimeValue { Time = (DateTime)time.Value, Value = timeValue });
            }
            len++;

            if (!IsContextPrimitive(buffer, offset + len, 3))
                return -1;
            len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
            len += decode_unsigned(buffer, offset + len, lenValue, out uint priority);
            value.Priority = new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, priority);
            return len;
        }

        public static int decode_device_obj_property_ref(byte[] buffer, int offset, int maxOffset, out BacnetDeviceObjectPropertyReference value)
        {
            value = new BacnetDeviceObjectPropertyReference { arrayIndex = BACNET_ARRAY_ALL };
            if (!IsContextPrimitive(buffer, offset, 0))
                return -1;
            int len = decode_tag_number_and_value(buffer, offset, out byte tag, out uint lenValue);
            len += decode_object_id(buffer, offset + len, out value.objectIdentifier.type, out value.objectIdentifier.instance);
            if (!IsContextPrimitive(buffer, offset + len, 1))
                return -1;
            len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
            len += decode_enumerated(buffer, offset + len, lenValue, out uint property);
            value.propertyIdentifier = (BacnetPropertyIds)property;
            if (offset + len < maxOffset && IsContextPrimitive(buffer, offset + len, 2))
            {
                len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                len += decode_unsigned(buffer, offset + len, lenValue, out value.arrayIndex);
            }
            if (offset + len < maxOffset && IsContextPrimitive(buffer, offset + len, 3))
            {
                len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                len += decode_object_id(buffer, offset + len, out value.deviceIndentifier.type, out value.deviceIndentifier.instance);
            }

            return len;
        }

        /// <summary>
        /// Decodes one result of a ReadPropertyMultiple acknowledge: the object, then for each
        /// property its values, or its error class and code (as two enumerated values).
        /// </summary>
        public static int decode_read_access_result(byte[] buffer, int offset, int maxOffset, out BacnetReadAccessResult value)
        {
            value = new BacnetReadAccessResult { values = new List<BacnetPropertyValue>() };
            if (offset >= maxOffset || !IsContextPrimitive(buffer, offset, 0))
                return -1;
            int len = decode_tag_number_and_value(buffer, offset, out byte tag, out uint lenValue);
            len += decode_object_id(buffer, offset + len, out value.objectIdentifier.type, out value.objectIdentifier.instance);
            if (!decode_is_opening_tag_number(buffer, offset + len, 1))
                return -1;
            len++;
            while (offset + len < maxOffset && !decode_is_closing_tag_number(buffer, offset + len, 1))
            {
                var propertyValue = new BacnetPropertyValue();
                if (!IsContextPrimitive(buffer, offset + len, 2))
                    return -1;
                len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                len += decode_enumerated(buffer, offset + len, lenValue, out propertyValue.property.propertyIdentifier);
                propertyValue.property.propertyArrayIndex = BACNET_ARRAY_ALL;
                if (IsContextPrimitive(buffer, offset + len, 3))
                {
                    len += decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                    len += decode_unsigned(buffer, offset + len, lenValue, out propertyValue.property.propertyArrayIndex);
                }

                var values = new List<BacnetValue>();
                byte choice = decode_is_opening_tag_number(buffer, offset + len, 4) ? (byte)4 : decode_is_opening_tag_number(buffer, offset + len, 5) ? (byte)5 : (byte)0;
                if (choice == 0)
                    return -1;
                len++;
                int l = decode_property_values(buffer, offset + len, maxOffset, choice == 4 ? (BacnetPropertyIds)propertyValue.property.propertyIdentifier : 0, choice, values);
                if (l < 0)
                    return -1;
                len += l + 1;
                propertyValue.value = values;
                value.values.Add(propertyValue);
            }

            return offset + len < maxOffset ? len + 1 : -1;
        }

        /// <summary>
        /// The length of the tagged element at offset: a primitive one, or an opening tag with all
        /// up to its closing tag; -1 when it runs past maxOffset.
        /// </summary>
        public static int decode_element_length(byte[] buffer, int offset, int maxOffset)
        {
            int depth = 0;
            int len = 0;
            do
            {
                if (offset + len >= maxOffset)
                    return -1;
                byte first = buffer[offset + len];
                len += decode_tag_number_and_value(buffer, offset + len, out byte tag, out uint lenValue);
                if (IS_OPENING_TAG(first))
                    depth++;
                else if (IS_CLOSING_TAG(first))
                    depth--;
                else if (IS_CONTEXT_SPECIFIC(first) || tag != (byte)BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN)
                    len += (int)lenValue;
            }
            while (depth > 0);

            return len;
        }

        #endregion

        #region Helpers

        internal static bool IsContextPrimitive(byte[] buffer, int offset, byte tagNumber)
        {
            return offset < buffer.Length && decode_is_context_tag(buffer, offset, tagNumber) && !IS_OPENING_TAG(buffer[offset]) && !IS_CLOSING_TAG(buffer[offset]);
        }

        internal static DateTime ToDateTime(BacnetDate date)
        {
            try
            {
                return date.toDateTime();
            }
            catch (ArgumentOutOfRangeException)
            {
                // The special values (odd or even months, the last day of a month) give no date.
                return new DateTime(1, 1, 1);
            }
        }

        internal static byte[] Slice(byte[] buffer, int offset, int count)
        {
            var result = new byte[count];
            Array.Copy(buffer, offset, result, 0, count);
            return result;
        }

        private static int Field(byte value, int max)
        {
            return value > max ? 0 : value;
        }

        private static string DecodeCharacterString(byte[] buffer, int offset, int len)
        {
            if (len < 1)
                return string.Empty;
            switch (buffer[offset])
            {
                case 4:
                    return Encoding.BigEndianUnicode.GetString(buffer, offset + 1, len - 1);
                case 5:
                    return Encoding.GetEncoding(28591).GetString(buffer, offset + 1, len - 1);
                default:
                    return Encoding.UTF8.GetString(buffer, offset + 1, len - 1);
            }
        }

        private static void EncodeConstructedTag(EncodeBuffer buffer, byte tagNumber, int lengthValueType)
        {
            buffer.Add((byte)((tagNumber <= 14 ? tagNumber << 4 : 0xF0) | 0x08 | lengthValueType));
            if (tagNumber > 14)
                buffer.Add(tagNumber);
        }

        private static void EncodePrimitive(EncodeBuffer buffer, byte tagNumber, bool contextSpecific, byte[] content)
        {
            encode_tag(buffer, tagNumber, contextSpecific, (uint)content.Length);
            buffer.Add(content, content.Length);
        }

        private static byte[] BigEndian(uint value, int count)
        {
            var result = new byte[count];
            for (int i = count - 1; i >= 0; i--, value >>= 8)
                result[i] = (byte)value;
            return result;
        }

        private static byte[] UnsignedBytes(uint value)
        {
            return BigEndian(value, value < 0x100 ? 1 : value < 0x10000 ? 2 : value < 0x1000000 ? 3 : 4);
        }

        private static byte[] SignedBytes(int value)
        {
            int count = value >= -0x80 && value < 0x80 ? 1 : value >= -0x8000 && value < 0x8000 ? 2 : value >= -0x800000 && value < 0x800000 ? 3 : 4;
            return BigEndian(unchecked((uint)value), count);
        }

        private static byte[] ObjectIdBytes(BacnetObjectTypes type, uint instance)
        {
            return BigEndian((((uint)type & 0x3FF) << 22) | (instance & 0x3FFFFF), 4);
        }

        private static byte[] Reverse(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
                Array.Reverse(bytes);
            return bytes;
        }

        #endregion
    }
}
