/*
 * Converts boxed values to a fixed set of simple types and checks or reports their ranges. Convert
 * tests the target against bool, short, ushort, int, uint, string, float, double, decimal,
 * DateTime and object in turn, and passes the value to the matching System.Convert method; the
 * generic overload only supplies typeof(T). IsValueInTypeRange checks a value by parsing its
 * ToString text as the type. MinValue and MaxValue return the bounds of the same types as boxed
 * objects.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public static class SimpleTypeHelper
    {
        /// <summary>
        /// System.Convert turns a null value into the type's zero value, such as false, 0 or an
        /// empty string. Text that does not parse throws FormatException, and a number outside the
        /// target's range throws OverflowException; for example, 70000 to short overflows.
        /// </summary>
        public static object Convert(object value, Type targetType)
        {
            if (targetType == typeof(bool))
            {
                return System.Convert.ToBoolean(value);
            }

            if (targetType == typeof(short))
            {
                return System.Convert.ToInt16(value);
            }

            if (targetType == typeof(ushort))
            {
                return System.Convert.ToUInt16(value);
            }

            if (targetType == typeof(int))
            {
                // Fractional values are rounded to the nearest even integer, so 2.5 gives 2 and
                // 3.5 gives 4.
                return System.Convert.ToInt32(value);
            }

            if (targetType == typeof(uint))
            {
                return System.Convert.ToUInt32(value);
            }

            if (targetType == typeof(string))
            {
                return System.Convert.ToString(value);
            }

            // A float target returns a boxed float.
            if (targetType == typeof(float))
            {
                return System.Convert.ToSingle(value);
            }

            if (targetType == typeof(double))
            {
                return System.Convert.ToDouble(value);
            }

            if (targetType == typeof(decimal))
            {
                return System.Convert.ToDecimal(value);
            }

            if (targetType == typeof(DateTime))
            {
                return System.Convert.ToDateTime(value);
            }

            // An object target returns the value unchanged, with no conversion.
            if (targetType == typeof(object))
            {
                return value;
            }

            // Any other target type, such as long or byte, gets a boxed int rather than a value of
            // that type. Any failure here is replaced by InvalidOperationException.
            try
            {
                return System.Convert.ToInt32(value);
            }
            catch (Exception)
            {
                throw new InvalidOperationException("Conversion of this type not yet implemented");
            }
        }

        public static object Convert<T>(object value)
        {
            Type targetType = typeof(T);
            return Convert(value, targetType);
        }

        /// <summary>
        /// Passes false, so parse failures reach the caller as exceptions instead of a false
        /// result.
        /// </summary>
        public static bool IsValueInTypeRange(object value, Type type)
        {
            var catchException = false;
            return IsValueInTypeRange(value, type, catchException);
        }

        public static bool IsValueInTypeRange(object value, Type type, bool catchException)
        {
            var ret = true;

            // A null value throws NullReferenceException at ToString for every listed type except
            // DateTime. With catchException set, that gives false. A type not listed below is not
            // checked and returns true.
            try
            {
                if (type == typeof(short))
                {
                    // Parse uses the current culture and integer number styles. So 40000 fails
                    // with OverflowException, and 1.5 fails with FormatException because a decimal
                    // point is not allowed.
                    short.Parse((value).ToString());
                }
                else if (type == typeof(int))
                {
                    int.Parse((value).ToString());
                }
                else if (type == typeof(ushort))
                {
                    ushort.Parse((value).ToString());
                }
                else if (type == typeof(uint))
                {
                    uint.Parse((value).ToString());
                }
                else if (type == typeof(float))
                {
                    float.Parse((value).ToString());
                }
                else if (type == typeof(double))
                {
                    double.Parse((value).ToString());
                }
                else if (type == typeof(bool))
                {
                    var valueString = (value).ToString();

                    // The text "0" or "1" passes without parsing. Other text must read as True or
                    // False, in any case; for example, 2 fails.
                    if (valueString != "0" && valueString != "1")
                    {
                        bool.Parse(valueString);
                    }
                }
                else if (type == typeof(string))
                {
                    // Any non-null value passes for string.
                    var dummy = (value).ToString();
                }
                else if (type == typeof(decimal))
                {
                    decimal.Parse((value).ToString());
                }
                else if (type == typeof(DateTime))
                {
                    // Converts the value itself rather than its text, so a DateTime passes, while
                    // a boxed int throws InvalidCastException and fails.
                    System.Convert.ToDateTime(value);
                }
            }
            catch (Exception ex)
            {
                ret = false;

                if (catchException == false)
                {
                    // Rethrown only when the caller asked not to catch it; otherwise the method
                    // returns false.
                    throw ex;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns null for any type not listed. For bool the minimum is false, and for string it
        /// is an empty string.
        /// </summary>
        public static object MinValue(Type type)
        {
            if (type == typeof(short))
            {
                return short.MinValue;
            }

            if (type == typeof(int))
            {
                return int.MinValue;
            }

            if (type == typeof(ushort))
            {
                return ushort.MinValue;
            }

            if (type == typeof(uint))
            {
                return uint.MinValue;
            }

            if (type == typeof(float))
            {
                // float.MinValue is the most negative finite float, not the smallest positive one;
                // the same holds for double below.
                return float.MinValue;
            }

            if (type == typeof(double))
            {
                return double.MinValue;
            }

            if (type == typeof(bool))
            {
                return false;
            }

            if (type == typeof(string))
            {
                return string.Empty;
            }

            if (type == typeof(decimal))
            {
                return decimal.MinValue;
            }

            if (type == typeof(DateTime))
            {
                return DateTime.MinValue;
            }

            return null;
        }

        public static object MaxValue(Type type)
        {
            if (type == typeof(short))
            {
                return short.MaxValue;
            }

            if (type == typeof(int))
            {
                return int.MaxValue;
            }

            if (type == typeof(ushort))
            {
                return ushort.MaxValue;
            }

            if (type == typeof(uint))
            {
                return uint.MaxValue;
            }

            if (type == typeof(float))
            {
                return float.MaxValue;
            }

            if (type == typeof(double))
            {
                return double.MaxValue;
            }

            if (type == typeof(bool))
            {
                return true;
            }

            if (type == typeof(string))
            {
                // Same as MinValue for string, so a string range gives no bound.
                return string.Empty;
            }

            if (type == typeof(decimal))
            {
                return decimal.MaxValue;
            }

            if (type == typeof(DateTime))
            {
                return DateTime.MaxValue;
            }

            return null;
        }
    }
}
