/*
 * A type converter for SymbolIntervalMapper. It reports that it can convert from string, and each
 * string produces a new SymbolIntervalMapper made with its parameterless constructor. Conversion
 * to string is explicitly reported as unsupported.
 */
using System;
using System.ComponentModel;

using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class SymbolIntervalMapperConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Returning false here replaces the base answer for string, which would otherwise
                // report string conversion as supported.
                return false;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                return GenerateInstance((string)value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The text passed in is not read. Every string, including an empty one, gives the same
        /// default-constructed instance.
        /// </summary>
        SymbolIntervalMapper GenerateInstance(string s)
        {
            var sim = new SymbolIntervalMapper();

            return sim;
        }
    }
}
