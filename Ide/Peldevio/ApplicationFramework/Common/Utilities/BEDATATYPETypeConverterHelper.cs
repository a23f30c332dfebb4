/*
 * Static shortcuts that convert between BEDATATYPE values, their friendly names and .NET types,
 * either through a parameterless BEDATATYPETypeConverter or by calling BEDATATYPENameConverter
 * directly.
 */
using System;
using System.Collections;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class BEDATATYPETypeConverterHelper
    {
        public static ArrayList GetFriendlyNames()
        {
            var nameArray = new ArrayList { };
            var converter = new TypeConverters.BEDATATYPETypeConverter();

            // Enum.GetValues yields the members in order of their underlying values, so the list
            // gets one name per member in that order.
            foreach (var bedatatypeValue in Enum.GetValues(typeof(Interop.DataSource.BEDATATYPE)))
            {
                nameArray.Add(converter.ConvertToString(bedatatypeValue));
            }
            return nameArray;
        }

        public static Type[] GetAsTypes()
        {
            // Each friendly name is converted back to its enum value and then to a Type, so the
            // result keeps the order of GetFriendlyNames.
            return GetFriendlyNames().ToArray().Select(c => GetInteropName((string)c)).Select(c1 => BEDATATYPEConverter.ConvertFromBEDATATYPE((Interop.DataSource.BEDATATYPE)c1)).ToArray();
        }

        /// <summary>
        /// Returns the friendly name given a typecode.
        /// </summary>
        /// <returns>string</returns>
        public static string GetFriendlyName(Interop.DataSource.BEDATATYPE dataType)
        {
            var converter = new TypeConverters.BEDATATYPETypeConverter();
            return converter.ConvertToString(dataType);
        }

        /// <summary>
        /// Returns the typecode given a friendly name.
        /// </summary>
        /// <returns>typecode</returns>
        public static object GetInteropName(string friendlyName)
        {
            var converter = new TypeConverters.BEDATATYPETypeConverter();
            return converter.ConvertFromString(friendlyName);
        }

        public static string GetFriendlyNameFromImportDataType(string dataType)
        {
            // The string must hold a decimal Int16 code. For example, "3" is cast to (BEDATATYPE)3
            // even if no member has that value, while non-numeric or out-of-range text makes
            // Int16.Parse throw.
            return BEDATATYPENameConverter.DataTypeToFriendlyName((Interop.DataSource.BEDATATYPE)Int16.Parse(dataType));
        }
    }
}
