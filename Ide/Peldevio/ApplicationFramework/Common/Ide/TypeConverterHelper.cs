using System;
using System.ComponentModel;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Common.Ide
{
    /// <summary>
    /// Provides methods to help with Type conversions
    /// </summary>
    public class TypeConverterHelper
    {
        /// <summary>
        /// Determines if the Type can Convert to and From a string 
        /// </summary>
        /// <param name="type">The Type to query</param>
        /// <returns>True if the Type can convert to and from a string, false otherwise</returns>
        public static bool CanConvertToFromString(Type type)
        {
            // Returns false when the type has no converter that works in both directions. Compare
            // CanConvertToString, which checks only one direction.
            return CanConvertToFromString(TypeDescriptor.GetConverter(type));
        }

        /// <summary>
        /// Determines if the TypeConverter can convert to and from a string 
        /// </summary>
        /// <param name="typeConverter">The TypeConverter to query</param>
        /// <returns>True if the TypeConverter can convert to and from a string, false otherwise</returns>
        public static bool CanConvertToFromString(TypeConverter typeConverter)
        {
            // Both directions are required because values are written out and later read back. The
            // null context asks the converter in general, not for a particular instance.
            return typeConverter != null
                   && typeConverter.CanConvertTo(typeof(string))
                   && typeConverter.CanConvertFrom(null, typeof(string));
        }

        /// <summary>
        /// Determines if the Type can Convert to a string 
        /// </summary>
        /// <param name="type">The Type to query</param>
        /// <returns>True if the Type can convert to a string, false otherwise</returns>
        public static bool CanConvertToString(Type type)
        {
            // Asks only about conversion to a string. A type that passes this may still be
            // unreadable from a string.
            var converter = TypeDescriptor.GetConverter(type);

            return converter != null &&
                   converter.CanConvertTo(typeof(string));
        }

        /// <summary>
        /// Converts a string to the specified destination type
        /// </summary>
        /// <param name="destinationType">The destionation type the value should be converted to</param>
        /// <param name="value">The string value</param>
        /// <returns>Converted value</returns>
        public static object ConvertFromString(Type destinationType, string value)
        {
            // Looks up the converter on every call. Callers converting many values can pass a
            // converter to the other overload instead.
            return ConvertFromString(TypeDescriptor.GetConverter(destinationType), value);
        }

        /// <summary>
        /// Converts a string to the specified destination type
        /// </summary>
        /// <param name="typeConverter">The converter for the destination type</param>
        /// <param name="value">The string value</param>
        /// <returns>Converted value</returns>
        public static object ConvertFromString(TypeConverter typeConverter, string value)
        {
            // Returns null instead of throwing when no usable converter is found. So a null result
            // can mean either a missing converter or a converted null.
            if (typeConverter == null || typeConverter.CanConvertFrom(null, typeof(string)) == false)
            {
                return null;
            }

            // The invariant culture matches ConvertToString. A stored "1.5" therefore parses the
            // same way whatever the machine's regional settings are.
            return typeConverter.ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }

        /// <summary>
        /// Converts an object's value to a string
        /// </summary>
        /// <remarks>
        /// Should be used on datatypes that will then be stored as strings
        /// in datastore, resource or persistable files
        /// </remarks>
        /// <param name="value">Value to convert</param>
        /// <returns>Converted value</returns>
        public static string ConvertToString(object value)
        {
            // The value must not be null, because its runtime type selects the converter.
            return ConvertToString(TypeDescriptor.GetConverter(value.GetType()), value);
        }

        /// <summary>
        /// Converts an object's value to a string
        /// </summary>
        /// <remarks>
        /// Should be used on datatypes that will then be stored as strings
        /// in datastore, resource or persistable files
        /// </remarks>
        /// <param name="typeConverter">The converter for the value</param>
        /// <param name="value">Value to convert</param>
        /// <returns>Converted value</returns>
        public static string ConvertToString(TypeConverter typeConverter, object value)
        {
            // A missing converter gives an empty string, not an exception, so nothing is stored
            // for that value.
            if (typeConverter == null)
            {
                return string.Empty;
            }

            // The invariant culture keeps persisted text independent of the user's locale. For
            // example, 1.5 is always written "1.5", never "1,5".
            return typeConverter.ConvertTo(null, CultureInfo.InvariantCulture, value, typeof(string)).ToString();
        }
    }
}
