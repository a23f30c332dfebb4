/*
 * Maps BEDATATYPE values to display strings and back through BEDATATYPETypeConverter, and on to
 * CLR types through BEDATATYPEConverter. Each method builds its own converter instance.
 */
using System;
using System.Collections;
using System.Linq;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class BEDATATYPETypeConverterHelper
    {
        public static ArrayList GetFriendlyNames()
        {
            // One display string per enum value, in Enum.GetValues order.
            ArrayList data = new ArrayList();

            BEDATATYPETypeConverter converter = new BEDATATYPETypeConverter();
            foreach (Enum value in Enum.GetValues(typeof(BEDATATYPE)))
            {
                data.Add(converter.ConvertToString(value));
            }
            return data;
        }

        public static Type[] GetAsTypes()
        {
            // Round-trips each display string back to its enum value, then converts that value to
            // a Type, so the array lines up with GetFriendlyNames.
            return GetFriendlyNames().ToArray().Select(s => GetInteropName((string)s)).Select(s => BEDATATYPEConverter.ConvertFromBEDATATYPE((BEDATATYPE)s)).ToArray();
        }

        /// <summary>
        /// Return the display string
        /// </summary>
        public static string GetFriendlyName(BEDATATYPE dataType)
        {
            BEDATATYPETypeConverter converter = new BEDATATYPETypeConverter();
            return converter.ConvertToString(dataType);
        }

        /// <summary>
        /// Returns short for the BEDATATYPE
        /// </summary>
        public static object GetInteropName(string friendlyName)
        {
            BEDATATYPETypeConverter converter = new BEDATATYPETypeConverter();
            return converter.ConvertFromString(friendlyName);
        }

        public static string GetFriendlyNameFromImportDataType(string dataType)
        {
            // The input is numeric text, for example "3", parsed to Int16 and cast to BEDATATYPE.
            // Non-numeric text throws FormatException, and values outside -32768..32767 throw
            // OverflowException.
            return BEDATATYPENameConverter.DataTypeToFriendlyName((BEDATATYPE)Int16.Parse(dataType));
        }
    }
}
