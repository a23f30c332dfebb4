// Stand-in for the data type enum of the native data source's COM interop (Peldevio.ApplicationFramework.Interop.DataSource).
namespace Peldevio.ApplicationFramework.Interop.DataSource
{
    /// <summary>
    /// Data type of a tag or controller item. The numbers follow the COM VARIANT type codes the native
    /// data source passes values in; the callers spell the same type several ways, so every spelling is
    /// here, with one value per type.
    /// </summary>
    public enum BEDATATYPE
    {
        /// <summary>No type given: the controller item's own type (short) is used.</summary>
        DEFAULT = 0,
        BEDATATYPE_DEFAULT = DEFAULT,
        DT_DEFAULT = DEFAULT,
        NONE = DEFAULT,
        None = DEFAULT,
        VT_EMPTY = DEFAULT,
        UNDEFINED = DEFAULT,
        UNDEF = DEFAULT,
        BEUNDEFINED = DEFAULT,
        BE_DATATYPE_DATA_TYPE_NOT_DEFINED = DEFAULT,

        /// <summary>16-bit signed integer.</summary>
        INT16 = 2,
        INT = INT16,
        SINT16 = INT16,
        VT_I2 = INT16,
        BEVT_I2 = INT16,
        BEDATATYPE_SHORT = INT16,
        BEDATATYPE_VTI2 = INT16,
        BE_DATATYPE_I2 = INT16,
        BE_DATATYPE_INT16 = INT16,
        DT_INTEGER2 = INT16,

        /// <summary>32-bit signed integer.</summary>
        INT32 = 3,
        DINT = INT32,
        SINT32 = INT32,
        VT_I4 = INT32,
        BEDATATYPE_LONG = INT32,
        BEDATATYPE_VT_I4 = INT32,
        BE_DATATYPE_INT32 = INT32,
        DT_INTEGER4 = INT32,
        DT_LONG = INT32,

        /// <summary>32-bit floating point.</summary>
        FLOAT = 4,
        REAL4 = FLOAT,
        VT_R4 = FLOAT,
        BEDATATYPE_FLOAT = FLOAT,
        BE_FLOAT = FLOAT,
        BE_DATATYPE_FLOAT = FLOAT,
        DT_REAL4 = FLOAT,
        DT_FLOAT = FLOAT,
        bedtFloat = FLOAT,
        beRealData = FLOAT,

        /// <summary>64-bit floating point.</summary>
        DOUBLE = 5,
        REAL8 = DOUBLE,
        LREAL = DOUBLE,
        VT_R8 = DOUBLE,
        BEDATATYPE_DOUBLE = DOUBLE,
        BE_DATATYPE_DOUBLE = DOUBLE,
        BE_DATATYPE_DBL = DOUBLE,
        DT_REAL8 = DOUBLE,
        DT_DOUBLE = DOUBLE,

        /// <summary>Date and time.</summary>
        DATETIME = 7,
        DT = DATETIME,
        VT_DATE = DATETIME,
        BEDATATYPE_TIME = DATETIME,
        BEDATATYPE_VT_DATE = DATETIME,
        DT_DATETIME = DATETIME,
        TAG_DATE_AND_TIME = DATETIME,
        TII_1588_1 = DATETIME,

        /// <summary>Text.</summary>
        STRING = 8,
        String = STRING,
        TEXT = STRING,
        BESTRING = STRING,
        beString = STRING,
        VT_BSTR = STRING,
        BEVT_BSTR = STRING,
        BEDATATYPE_TEXT = STRING,
        BEDATATYPE_STRING = STRING,
        BEDATATYPE_VTSTRING = STRING,
        BE_DATATYPE_STRING = STRING,
        BE_ANSISTRING = STRING,
        ANSISTR = STRING,
        DT_STRING = STRING,
        DT_ASCII = STRING,

        /// <summary>Boolean.</summary>
        BOOL = 11,
        BOOLEAN = BOOL,
        VT_BOOL = BOOL,
        BEDATATYPE_BOOL = BOOL,
        BEDATATYPE_VT_BOOL = BOOL,
        BE_BOOL_T = BOOL,
        BE_DATATYPE_BOOL = BOOL,
        DT_BOOLEAN = BOOL,
        DT_BOOL = BOOL,

        /// <summary>Any type: the value keeps the type it comes with.</summary>
        VARIANT = 12,

        /// <summary>8-bit signed integer.</summary>
        SINT8 = 16,
        VT_I1 = SINT8,

        /// <summary>8-bit unsigned integer.</summary>
        BYTE = 17,
        VT_UI1 = BYTE,
        BE_BYTE_T = BYTE,

        /// <summary>16-bit unsigned integer.</summary>
        UINT16 = 18,
        UINT = UINT16,
        VT_UI2 = UINT16,
        BE_VT_UI2 = UINT16,
        BEDATATYPE_WORD = UINT16,
        BE_T_UNSIGNEDINT16 = UINT16,
        BE_DATATYPE_UINT16 = UINT16,
        DT_UINTEGER2 = UINT16,

        /// <summary>32-bit unsigned integer.</summary>
        UINT32 = 19,
        UDINT = UINT32,
        U4 = UINT32,
        VT_UI4 = UINT32,
        BE_VT_UI4 = UINT32,
        BE_UINT32 = UINT32,
        BEDATATYPE_DWORD = UINT32,
        BE_DATATYPE_UINT32 = UINT32,
        DT_UINTEGER4 = UINT32,

        /// <summary>64-bit signed integer.</summary>
        INT64 = 20,
        VT_I8 = INT64,
        DT_LONGLONG = INT64,

        /// <summary>64-bit unsigned integer.</summary>
        UINT64 = 21,
        VT_UI8 = UINT64,

        /// <summary>A single bit of a register.</summary>
        BIT = 0x100,
        VT_BIT = BIT,
        DT_BIT = BIT,

        /// <summary>16-bit BCD coded register.</summary>
        BE_VT_BCD16 = 0x101,

        /// <summary>32-bit Gray/BCD coded register.</summary>
        GRAY_BCD_32 = 0x102,

        /// <summary>16-bit signed integer, bytes swapped.</summary>
        SINT16_R = 0x103,

        /// <summary>Register read as binary digits.</summary>
        BINARY = 0x104,

        /// <summary>Bits of a register.</summary>
        BINARY_BITS = 0x105,

        /// <summary>Decimal number.</summary>
        NUMBER = 0x106,

        /// <summary>Array of 16-bit registers.</summary>
        DT_SHORTCOLLECTION = 0x107,

        /// <summary>Array of 32-bit registers.</summary>
        DT_LONGCOLLECTION = 0x108,

        /// <summary>Flag combined with an element type: an array of that type.</summary>
        BE_ARRAY = 0x2000,

        /// <summary>Type not known or not valid.</summary>
        BEDATATYPE_INVALID = -1,
        Invalid = BEDATATYPE_INVALID,
        BEUNKNOWN = BEDATATYPE_INVALID,
        BEDATATYPE_UNKNOWN = BEDATATYPE_INVALID,
        BE_DATATYPE_UNKNOWN = BEDATATYPE_INVALID,

        /// <summary>An array of bits (<see cref="BE_ARRAY"/> with <see cref="BOOL"/>), as the recipe import names it.</summary>
        BOOLARRAY = BE_ARRAY | BOOL,
    }
}
