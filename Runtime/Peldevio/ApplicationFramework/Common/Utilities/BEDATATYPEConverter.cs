/*
 * Maps between the BEDATATYPE enumeration and .NET types, default values, range limits and
 * converted values, all through stateless static switches. ConvertFromBEDATATYPE and
 * TryConvertFromType translate in opposite directions, and ConvertFromType throws where
 * TryConvertFromType would return false. The three-argument ConvertValueByBEDATATYPE does the
 * actual value conversion. The two-argument overload and ConvertToVariantValue call it so that a
 * failed conversion falls back to GetDefaultValue, while ValidateValueByBEDATATYPE calls it so
 * that the exception surfaces and becomes false. Enum values with no case of their own fall to the
 * default branch, which in most methods treats them as double.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Provides utilities for the conversion of BEDATATYPE.
    /// </summary>
    public static class BEDATATYPEConverter
    {
        /// <summary>
        /// Convert BEDATATYPE value to type
        /// </summary>
        /// <param name="dataType">one of BEDATATYPE type</param>
        /// <returns>value is within range of BEDATATYPE type; else double type</returns>
        public static Type ConvertFromBEDATATYPE(this BEDATATYPE dataType)
        {
            // Each case returns the CLR type that ConvertValueByBEDATATYPE produces for the same
            // enum value, so the two switches must be kept in step when a case is added.
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                    return typeof(bool);
                case BEDATATYPE.BEDATATYPE_TIME:
                    return typeof(DateTime);
                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return typeof(float);
                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return typeof(double);
                // DEFAULT and INVALID share the SHORT mapping here, in GetDefaultValue and in
                // ConvertValueByBEDATATYPE, so an unset or invalid type still yields a 16-bit
                // signed integer.
                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                case BEDATATYPE.BEDATATYPE_INVALID:
                    return typeof(short);
                case BEDATATYPE.BEDATATYPE_LONG:
                    return typeof(int);
                case BEDATATYPE.BEDATATYPE_TEXT:
                    return typeof(string);
                case BEDATATYPE.BEDATATYPE_WORD:
                    return typeof(ushort);
                case BEDATATYPE.BEDATATYPE_DWORD:
                    return typeof(uint);
                // Any enum value without its own case, including a numeric value cast into the
                // enum, maps to double.
                default:
                    return typeof(double);
            }
        }

        /// <summary>
        /// Convert 'type' class to BEDATATYPE value
        /// </summary>
        /// <param name="dataType">Class type</param>
        /// <returns>BEDATATYPE value</returns>
        public static BEDATATYPE ConvertFromType(Type dataType)
        {
            BEDATATYPE result;
            // Only the nine types tested in TryConvertFromType succeed; for example, typeof(long)
            // or typeof(decimal) makes it return false, and this method then throws
            // NotSupportedException.
            if (!TryConvertFromType(dataType, out result))
            {
                throw new NotSupportedException("Type is not valid for conversion from BEDATATYPE.");
            }
            System.Diagnostics.Debug.Assert(result != BEDATATYPE.BEDATATYPE_INVALID);
            return result;
        }

        /// <summary>
        /// Converts 'type' class to BEDATATYPE value
        /// </summary>
        /// <param name="type">Class type</param>
        /// <param name="bedatatype">BEDATATYPE value</param>
        /// <returns>True if class type is a valid supported type</returns>
        public static bool TryConvertFromType(Type type, out BEDATATYPE bedatatype)
        {
            // Exact type identity is compared, so subclasses, nullable forms such as typeof(int?)
            // and a null Type all fail every test and reach the false return.
            if (type == typeof(bool))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_BOOL;
                return true;
            }
            if (type == typeof(DateTime))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_TIME;
                return true;
            }
            if (type == typeof(float))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_FLOAT;
                return true;
            }
            if (type == typeof(double))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_DOUBLE;
                return true;
            }
            if (type == typeof(short))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_SHORT;
                return true;
            }
            if (type == typeof(int))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_LONG;
                return true;
            }
            if (type == typeof(string))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_TEXT;
                return true;
            }
            // UInt16 and UInt32 are the same types as ushort and uint, which ConvertFromBEDATATYPE
            // returns for WORD and DWORD, so the round trip is consistent.
            if (type == typeof(UInt16))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_WORD;
                return true;
            }
            if (type == typeof(UInt32))
            {
                bedatatype = BEDATATYPE.BEDATATYPE_DWORD;
                return true;
            }
            // Unknown!
            bedatatype = BEDATATYPE.BEDATATYPE_DOUBLE;
            // On failure the out value is still set to DOUBLE, the same fallback
            // ConvertFromBEDATATYPE uses, so callers that ignore the return value get double.
            return false;
        }

        /// <summary>
        /// Gets the default value of the provided BEDATATYPE
        /// </summary>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Default value for the provided BEDATATYPE</returns>
        public static object GetDefaultValue(BEDATATYPE dataType)
        {
            // Each default is boxed as the exact type ConvertFromBEDATATYPE reports, so a caller
            // can cast the object straight to that type.
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                    return false;

                case BEDATATYPE.BEDATATYPE_TIME:
                    // FromOADate(0) gives the OLE Automation base date rather than
                    // DateTime.MinValue, so a null time converts to that base date.
                    return DateTime.FromOADate(0);

                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return 0f;

                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return 0d;

                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                case BEDATATYPE.BEDATATYPE_INVALID:
                    // The cast keeps the boxed value a short; a bare 0 would box as int and fail
                    // an unboxing cast to short.
                    return (short)0;

                case BEDATATYPE.BEDATATYPE_LONG:
                    // LONG is stored as a 32-bit int, so a plain 0 literal already boxes as the
                    // right type.
                    return 0;

                case BEDATATYPE.BEDATATYPE_TEXT:
                    return string.Empty;

                case BEDATATYPE.BEDATATYPE_WORD:
                    return (ushort)0;

                case BEDATATYPE.BEDATATYPE_DWORD:
                    return (uint)0;

                // Unknown values get a boxed double zero, matching the double fallback of
                // ConvertFromBEDATATYPE.
                default:
                    return 0d;
            }
        }

        /// <summary>
        /// The maximum value supported by the provided BEDATATYPE
        /// </summary>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Maximum value in a converted float format</returns>
        public static float FloatMaxValue(BEDATATYPE dataType)
        {
            // Every limit is returned as float so callers can compare against numeric ranges
            // uniformly; large integer limits are rounded to the nearest float.
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                case BEDATATYPE.BEDATATYPE_INVALID:
                    // BOOL is treated as the range 0 to 1, and INVALID shares that upper limit
                    // here, unlike its SHORT mapping elsewhere.
                    return 1.0f;

                case BEDATATYPE.BEDATATYPE_TIME:
                    // The time limit is expressed as a tick count converted from long to float,
                    // not as a date.
                    return DateTime.MaxValue.Ticks;

                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                    return 32767.0f;

                case BEDATATYPE.BEDATATYPE_LONG:
                    // The literal 2147483647.0f is stored as the nearest float, 2147483648;
                    // likewise 4294967295.0f below becomes 4294967296.
                    return 2147483647.0f;

                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return float.MaxValue;

                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return System.Convert.ToSingle(double.MaxValue);

                case BEDATATYPE.BEDATATYPE_TEXT:
                    // NaN for TEXT means any comparison against this limit evaluates to false.
                    return float.NaN;

                case BEDATATYPE.BEDATATYPE_WORD:
                    return 65535.0f;

                case BEDATATYPE.BEDATATYPE_DWORD:
                    return 4294967295.0f;

                default:
                    // Unknown enum values get 0 here, not a double limit.
                    return 0.0f;
            }
        }

        /// <summary>
        /// The maximum value supported by the provided BEDATATYPE
        /// </summary>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Maximum value in BEDATATYPE format</returns>
        public static object MaxValue(BEDATATYPE dataType)
        {
            // The boxed runtime type depends on the case, for example short for SHORT, int for
            // LONG, long ticks for TIME and float for FLOAT and DOUBLE, so callers must not assume
            // it matches ConvertFromBEDATATYPE.
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                case BEDATATYPE.BEDATATYPE_INVALID:
                    // A boxed int 1 is returned for BOOL and INVALID, not a bool.
                    return 1;

                case BEDATATYPE.BEDATATYPE_TIME:
                    // Time limits are boxed long tick counts, not DateTime values.
                    return DateTime.MaxValue.Ticks;

                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                    return (short)short.MaxValue;

                case BEDATATYPE.BEDATATYPE_LONG:
                    return int.MaxValue;

                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return float.MaxValue;

                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return System.Convert.ToSingle(double.MaxValue);

                case BEDATATYPE.BEDATATYPE_TEXT:
                    return new ArgumentException("The maximum value for a string is ambiguous.");

                case BEDATATYPE.BEDATATYPE_WORD:
                    return (ushort)ushort.MaxValue;

                case BEDATATYPE.BEDATATYPE_DWORD:
                    return uint.MaxValue;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The minimum value supported by the provided BEDATATYPE
        /// </summary>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Minimum value in a converted float format</returns>
        public static float FloatMinValue(BEDATATYPE dataType)
        {
            // The assertion only fires in debug builds; in release builds INVALID has no case and
            // falls to the default branch, returning 0.
            System.Diagnostics.Debug.Assert(dataType != BEDATATYPE.BEDATATYPE_INVALID);
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                    return 0.0f;

                case BEDATATYPE.BEDATATYPE_TIME:
                    // DateTime.MinValue.Ticks is 0, so the TIME minimum is 0.
                    return DateTime.MinValue.Ticks;

                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                    return -32768.0f;

                case BEDATATYPE.BEDATATYPE_LONG:
                    return -2147483648.0f;

                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return float.MinValue;

                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return System.Convert.ToSingle(double.MinValue);

                case BEDATATYPE.BEDATATYPE_TEXT:
                    return float.NaN;

                case BEDATATYPE.BEDATATYPE_WORD:
                    return 0.0f;

                case BEDATATYPE.BEDATATYPE_DWORD:
                    return 0.0f;

                default:
                    return 0.0f;
            }
        }

        /// <summary>
        /// The minimum value supported by the provided BEDATATYPE
        /// </summary>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Minimum value in BEDATATYPE format.</returns>
        public static object MinValue(BEDATATYPE dataType)
        {
            // INVALID has no case here and falls to the default branch, returning a boxed int 0.
            switch (dataType)
            {
                case BEDATATYPE.BEDATATYPE_BOOL:
                    // BOOL's minimum is a boxed int 0, matching the int 1 returned by MaxValue.
                    return 0;

                case BEDATATYPE.BEDATATYPE_TIME:
                    return DateTime.MinValue.Ticks;

                case BEDATATYPE.BEDATATYPE_DEFAULT:
                case BEDATATYPE.BEDATATYPE_SHORT:
                    return (short)short.MinValue;

                case BEDATATYPE.BEDATATYPE_LONG:
                    return int.MinValue;

                case BEDATATYPE.BEDATATYPE_FLOAT:
                    return float.MinValue;

                case BEDATATYPE.BEDATATYPE_DOUBLE:
                    return System.Convert.ToSingle(double.MinValue);

                case BEDATATYPE.BEDATATYPE_TEXT:
                    return new ArgumentException("The minimum value for a string is ambiguous.");

                case BEDATATYPE.BEDATATYPE_WORD:
                    return (ushort)ushort.MinValue;

                case BEDATATYPE.BEDATATYPE_DWORD:
                    return uint.MinValue;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts the provided value to a VariantValue using the provided BEDATATYPE
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Converted value</returns>
        public static VariantValue ConvertToVariantValue(object value, BEDATATYPE dataType)
        {
            // A null value yields a null VariantValue rather than a default value, unlike
            // ConvertValueByBEDATATYPE, which turns null into the type's default.
            if (value == null)
            {
                // Strings skip ConvertValueByBEDATATYPE entirely, so dataType is ignored for them;
                // for example, "abc\0def" becomes a VariantValue holding "abc" whatever the
                // requested type.
                return null;
            }

            // special case, use only the 1st element of string array.
            if (value is string)
                return new VariantValue((object)((string)value).Split('\0')[0]);
            else
                return new VariantValue(ConvertValueByBEDATATYPE(value, dataType));
        }

        /// <summary>
        /// Validates the provided value alongside the provided BEDATATYPE
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>True if the value is valid, else false</returns>
        public static bool ValidateValueByBEDATATYPE(object value, BEDATATYPE dataType)
        {
            // Passing false lets conversion errors escape ConvertValueByBEDATATYPE so this catch
            // can turn them into false; with true every value would look valid.
            try
            {
                // A null or empty-string value converts to the default without throwing, so it
                // validates as true for every type.
                BEDATATYPEConverter.ConvertValueByBEDATATYPE(value, dataType, false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the provided value by the provided BEDATATYPE
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="dataType">BEDATATYPE</param>
        /// <returns>Converted value</returns>
        public static object ConvertValueByBEDATATYPE(object value, BEDATATYPE dataType)
        {
            // Always swallows conversion errors, so bad input silently becomes the type's default;
            // for example, "abc" with LONG returns 0.
            return BEDATATYPEConverter.ConvertValueByBEDATATYPE(value, dataType, true);
        }

        /// <summary>
        /// Converts the provided value by the provided BEDATATYPE
        /// </summary>
        /// <param name="value">Value to convert</param>
        /// <param name="dataType">BEDATATYPE</param>
        /// <param name="catchException">Set to true to catch all the exceptions and return default value of the provided BEDATATYPE, else false</param>
        /// <returns>Converted value</returns>
        public static object ConvertValueByBEDATATYPE(object value, BEDATATYPE dataType, bool catchException)
        {
            //  Cannot convert null value to any type, returning the default instead
            //
            if (Peldevio.ApplicationFramework.Common.Database.DBNullValidation.IsNull(value))
            {
                // This check runs before the string test, so null-like values never reach the
                // conversion switch.
                return BEDATATYPEConverter.GetDefaultValue(dataType);
            }

            //  Cannot convert null string to any type other than text, returning the default instead
            //
            if (value is string)
            {
                // An empty string with TEXT falls through and is returned unchanged by ToString;
                // with any other type it becomes the default, for example (short)0 for SHORT.
                if (string.IsNullOrEmpty((string)value) && dataType != BEDATATYPE.BEDATATYPE_TEXT)
                {
                    return BEDATATYPEConverter.GetDefaultValue(dataType);
                }
            }

            // Within each case a value already of the target type is returned as the same boxed
            // object; any other value goes through System.Convert, which rounds fractions and
            // throws on overflow or bad format.
            try
            {
                switch (dataType)
                {
                    case BEDATATYPE.BEDATATYPE_BOOL:
                        if (!(value is bool))
                        {
                            // Convert.ToBoolean accepts strings only as "True" or "False" in any
                            // case, so "1" throws FormatException, while numeric 0 or any nonzero
                            // number converts.
                            return System.Convert.ToBoolean(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_TIME:
                        if (!(value is DateTime))
                        {
                            return Convert.ToDateTime(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_FLOAT:
                        if (!(value is float))
                        {
                            return System.Convert.ToSingle(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_DOUBLE:
                        if (!(value is System.Double))
                        {
                            return System.Convert.ToDouble(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_DEFAULT:
                    case BEDATATYPE.BEDATATYPE_SHORT:
                    case BEDATATYPE.BEDATATYPE_INVALID:
                        if (!(value is short))
                        {
                            // For example, 3.7 becomes 4 and 2.5 becomes 2 because Convert rounds
                            // to even, while "40000" or 40000 throws OverflowException, which the
                            // catch below either rethrows or turns into (short)0.
                            return System.Convert.ToInt16(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_LONG:
                        if (!(value is int))
                        {
                            return System.Convert.ToInt32(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_TEXT:
                        // Any non-null object converts to TEXT through its own ToString, so this
                        // case cannot fail.
                        return value.ToString();

                    case BEDATATYPE.BEDATATYPE_WORD:
                        if (!(value is ushort))
                        {
                            return System.Convert.ToUInt16(value);
                        }
                        return value;

                    case BEDATATYPE.BEDATATYPE_DWORD:
                        if (!(value is uint))
                        {
                            return System.Convert.ToUInt32(value);
                        }
                        return value;

                    // Unknown enum values convert to double, matching ConvertFromBEDATATYPE's
                    // fallback.
                    default:
                        if (!(value is System.Double))
                        {
                            return System.Convert.ToDouble(value);
                        }
                        return value;
                }
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception, for example a FormatException or
                // OverflowException, with its stack trace intact.
                if (!catchException)
                {
                    throw;
                }
                // The fallback is the same default used for null input, so a caller cannot tell a
                // failed conversion from a null or empty one.
                return GetDefaultValue(dataType);
            }
        }
    }
}
