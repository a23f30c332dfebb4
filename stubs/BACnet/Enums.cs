// Stand-in for System.IO.BACnet: the enumerations of the BACnet standard that the schedule control names (the values are the standard's numbers).
namespace System.IO.BACnet
{
    /// <summary>
    /// Application tag numbers (0-12); the higher ones name the constructed values this library decodes by property.
    /// </summary>
    public enum BacnetApplicationTags
    {
        BACNET_APPLICATION_TAG_NULL = 0,
        BACNET_APPLICATION_TAG_BOOLEAN = 1,
        BACNET_APPLICATION_TAG_UNSIGNED_INT = 2,
        BACNET_APPLICATION_TAG_SIGNED_INT = 3,
        BACNET_APPLICATION_TAG_REAL = 4,
        BACNET_APPLICATION_TAG_DOUBLE = 5,
        BACNET_APPLICATION_TAG_OCTET_STRING = 6,
        BACNET_APPLICATION_TAG_CHARACTER_STRING = 7,
        BACNET_APPLICATION_TAG_BIT_STRING = 8,
        BACNET_APPLICATION_TAG_ENUMERATED = 9,
        BACNET_APPLICATION_TAG_DATE = 10,
        BACNET_APPLICATION_TAG_TIME = 11,
        BACNET_APPLICATION_TAG_OBJECT_ID = 12,
        BACNET_APPLICATION_TAG_DEVICE_OBJECT_PROPERTY_REFERENCE = 100,
        BACNET_APPLICATION_TAG_SPECIAL_EVENT = 101
    }

    public enum BacnetObjectTypes : uint
    {
        OBJECT_ANALOG_INPUT = 0,
        OBJECT_ANALOG_OUTPUT = 1,
        OBJECT_ANALOG_VALUE = 2,
        OBJECT_BINARY_INPUT = 3,
        OBJECT_BINARY_OUTPUT = 4,
        OBJECT_BINARY_VALUE = 5,
        OBJECT_CALENDAR = 6,
        OBJECT_DEVICE = 8,
        OBJECT_MULTI_STATE_INPUT = 13,
        OBJECT_MULTI_STATE_OUTPUT = 14,
        OBJECT_SCHEDULE = 17,
        OBJECT_MULTI_STATE_VALUE = 19,
        OBJECT_TREND_LOG = 20
    }

    public enum BacnetPropertyIds : uint
    {
        PROP_EFFECTIVE_PERIOD = 32,
        PROP_EXCEPTION_SCHEDULE = 38,
        PROP_LIST_OF_OBJECT_PROPERTY_REFERENCES = 54,
        PROP_OBJECT_LIST = 76,
        PROP_OBJECT_NAME = 77,
        PROP_OUT_OF_SERVICE = 81,
        PROP_PRESENT_VALUE = 85,
        PROP_PRIORITY_FOR_WRITING = 88,
        PROP_WEEKLY_SCHEDULE = 123,
        PROP_LOG_BUFFER = 131,
        PROP_RECORD_COUNT = 141
    }

    public enum BacnetConfirmedServices : byte
    {
        SERVICE_CONFIRMED_READ_PROPERTY = 12,
        SERVICE_CONFIRMED_READ_PROP_MULTIPLE = 14,
        SERVICE_CONFIRMED_WRITE_PROPERTY = 15,
        SERVICE_CONFIRMED_READ_RANGE = 26
    }

    /// <summary>
    /// The PDU type in the high nibble of an APDU's first octet.
    /// </summary>
    public enum BacnetPduTypes : byte
    {
        PDU_TYPE_CONFIRMED_SERVICE_REQUEST = 0x00,
        PDU_TYPE_COMPLEX_ACK = 0x30
    }

    /// <summary>
    /// The maximum segments accepted, in bits 6-4 of a confirmed request's second octet.
    /// </summary>
    public enum BacnetMaxSegments : byte
    {
        MAX_SEG0 = 0x00
    }

    /// <summary>
    /// The maximum APDU length accepted, in bits 3-0 of a confirmed request's second octet.
    /// </summary>
    public enum BacnetMaxAdpu : byte
    {
        MAX_APDU1476 = 0x05
    }
}
