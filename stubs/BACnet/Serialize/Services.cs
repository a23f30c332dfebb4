// Stand-in for System.IO.BACnet.Serialize.Services: the service data of ReadProperty, ReadPropertyMultiple and ReadRange (requests and acknowledges) and of trend log records.
using System.Collections.Generic;

namespace System.IO.BACnet.Serialize
{
    public static class Services
    {
        public static void EncodeReadPropertyMultiple(EncodeBuffer buffer, BacnetObjectId objectId, IList<BacnetPropertyReference> properties)
        {
            ASN1.encode_read_access_specification(buffer, new BacnetReadAccessSpecification { objectIdentifier = objectId, propertyReferences = properties });
        }

        /// <summary>
        /// Decodes a ReadProperty acknowledge: the object, the property (and array index), then the
        /// values inside context tag 3. Returns the length, or -1 (values null) where it does not
        /// decode.
        /// </summary>
        public static int DecodeReadPropertyAcknowledge(byte[] buffer, int offset, int apduLen, out BacnetObjectId objectId, out BacnetPropertyReference property, out IList<BacnetValue> values)
        {
            objectId = new BacnetObjectId();
            property = new BacnetPropertyReference(0, ASN1.BACNET_ARRAY_ALL);
            values = null;
            int maxOffset = Math.Min(buffer.Length, offset + apduLen);
            int len = DecodeObjectAndProperty(buffer, offset, maxOffset, ref objectId, ref property);
            if (len < 0 || !ASN1.decode_is_opening_tag_number(buffer, offset + len, 3))
                return -1;
            len++;
            var list = new List<BacnetValue>();
            int l = ASN1.decode_property_values(buffer, offset + len, maxOffset, (BacnetPropertyIds)property.propertyIdentifier, 3, list);
            if (l < 0)
                return -1;
            values = list;
            return len + l + 1;
        }

        public static int DecodeReadPropertyMultipleAcknowledge(byte[] buffer, int offset, int apduLen, out IList<BacnetReadAccessResult> values)
        {
            int maxOffset = Math.Min(buffer.Length, offset + apduLen);
            var results = new List<BacnetReadAccessResult>();
            int len = 0;
            while (offset + len < maxOffset)
            {
                int l = ASN1.decode_read_access_result(buffer, offset + len, maxOffset, out BacnetReadAccessResult result);
                if (l < 0)
                    break;
                results.Add(result);
                len += l;
            }

            values = results;
            return results.Count > 0 ? len : -1;
        }

        /// <summary>
        /// Decodes a ReadRange acknowledge and hands out the bytes of its item data (context tag 5).
        /// </summary>
        public static int DecodeReadRangeAcknowledge(byte[] buffer, int offset, int apduLen, out byte[] rangeBuffer)
        {
            rangeBuffer = new byte[0];
            int maxOffset = Math.Min(buffer.Length, offset + apduLen);
            var objectId = new BacnetObjectId();
            var property = new BacnetPropertyReference(0, ASN1.BACNET_ARRAY_ALL);
            int len = DecodeObjectAndProperty(buffer, offset, maxOffset, ref objectId, ref property);
            if (len < 0)
                return -1;

            // Result flags [3] and item count [4].
            for (byte tag = 3; tag <= 4; tag++)
            {
                if (!ASN1.IsContextPrimitive(buffer, offset + len, tag))
                    return -1;
                len += ASN1.decode_element_length(buffer, offset + len, maxOffset);
            }

            if (!ASN1.decode_is_opening_tag_number(buffer, offset + len, 5))
                return -1;
            int itemData = ASN1.decode_element_length(buffer, offset + len, maxOffset);
            if (itemData < 0)
                return -1;
            rangeBuffer = ASN1.Slice(buffer, offset + len + 1, itemData - 2);
            return len + itemData;
        }

        /// <summary>
        /// Decodes up to count log records: the time stamp [0], the datum [1] (its choice number in
        /// type) and the status flags [2] if there. Returns the number decoded.
        /// </summary>
        public static int DecodeLogRecord(byte[] buffer, int offset, int apduLen, int count, out BacnetLogRecord[] records)
        {
            int maxOffset = Math.Min(buffer.Length, offset + apduLen);
            var decoded = new List<BacnetLogRecord>();
            int len = 0;
            while (decoded.Count < count && offset + len < maxOffset)
            {
                var record = new BacnetLogRecord();
                if (!ASN1.decode_is_opening_tag_number(buffer, offset + len, 0))
                    break;
                len++;
                int dateLength = ASN1.bacapp_decode_application_data(buffer, offset + len, maxOffset, out BacnetValue date);
                BacnetValue time = new BacnetValue();
                int timeLength = dateLength < 0 ? -1 : ASN1.bacapp_decode_application_data(buffer, offset + len + dateLength, maxOffset, out time);
                if (timeLength < 0 || !(date.Value is DateTime) || !(time.Value is DateTime))
                    break;
                len += dateLength + timeLength;
                var day = (DateTime)date.Value;
                record.timestamp = day.Date + ((DateTime)time.Value).TimeOfDay;
                len++;

                if (!ASN1.decode_is_opening_tag_number(buffer, offset + len, 1))
                    break;
                len++;
                ASN1.decode_tag_number(buffer, offset + len, out record.type);
                int datum = ASN1.decode_element_length(buffer, offset + len, maxOffset);
                if (datum < 0)
                    break;
                record.value = DecodeLogDatum(buffer, offset + len, maxOffset, record.type);
                len += datum + 1;

                if (offset + len < maxOffset && ASN1.IsContextPrimitive(buffer, offset + len, 2))
                    len += ASN1.decode_element_length(buffer, offset + len, maxOffset);
                decoded.Add(record);
            }

            records = decoded.ToArray();
            return records.Length;
        }

        private static BacnetValue DecodeLogDatum(byte[] buffer, int offset, int maxOffset, byte choice)
        {
            int len = ASN1.decode_tag_number_and_value(buffer, offset, out byte tag, out uint lenValue);
            BacnetValue value;
            switch (choice)
            {
                case 1:
                    // A context tagged boolean holds its value in a content octet.
                    return new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, buffer[offset + len] != 0);
                case 2:
                case 9:
                    ASN1.bacapp_decode_data(buffer, offset + len, maxOffset, BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL, lenValue, out value);
                    return value;
                case 3:
                    ASN1.bacapp_decode_data(buffer, offset + len, maxOffset, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, lenValue, out value);
                    return value;
                case 4:
                    ASN1.bacapp_decode_data(buffer, offset + len, maxOffset, BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, lenValue, out value);
                    return value;
                case 5:
                    ASN1.bacapp_decode_data(buffer, offset + len, maxOffset, BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, lenValue, out value);
                    return value;
                case 7:
                    return new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL, null);
                case 8:
                case 10:
                    // A failure (error class and code) or any other value: the first value inside.
                    ASN1.bacapp_decode_application_data(buffer, offset + 1, maxOffset, out value);
                    return value;
                default:
                    // Log status and bit strings: their bytes.
                    ASN1.bacapp_decode_data(buffer, offset + len, maxOffset, BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, lenValue, out value);
                    return value;
            }
        }

        private static int DecodeObjectAndProperty(byte[] buffer, int offset, int maxOffset, ref BacnetObjectId objectId, ref BacnetPropertyReference property)
        {
            if (offset >= maxOffset || !ASN1.IsContextPrimitive(buffer, offset, 0))
                return -1;
            int len = ASN1.decode_tag_number_and_value(buffer, offset, out byte tag, out uint lenValue);
            len += ASN1.decode_object_id(buffer, offset + len, out objectId.type, out objectId.instance);
            if (!ASN1.IsContextPrimitive(buffer, offset + len, 1))
                return -1;
            len += ASN1.decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
            len += ASN1.decode_enumerated(buffer, offset + len, lenValue, out property.propertyIdentifier);
            if (ASN1.IsContextPrimitive(buffer, offset + len, 2))
            {
                len += ASN1.decode_tag_number_and_value(buffer, offset + len, out tag, out lenValue);
                len += ASN1.decode_unsigned(buffer, offset + len, lenValue, out property.propertyArrayIndex);
            }

            return len;
        }
    }
}
