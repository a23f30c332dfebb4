/*
 * Lets designers show and parse BEDATATYPE values as friendly names: strings are turned into
 * values and values into strings by BEDATATYPENameConverter, and every other conversion goes to
 * the TypeConverter base. The standard-values methods return what the parent descriptor's
 * converter returns. A property grid therefore keeps the parent's list of choices while displaying
 * friendly text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    /// <summary>
    /// Converts the BEDATATYPE enum to/from a friendly string ...
    /// </summary>
    public class BEDATATYPETypeConverter : TypeConverter
    {
        /// <summary>
        /// Only the constructor that takes a descriptor sets this field, and all three
        /// standard-values methods dereference it.
        /// </summary>
        private readonly ICustomTypeDescriptor parentTypeDescriptor;

        public BEDATATYPETypeConverter(ICustomTypeDescriptor parentTypeDescriptor)
        {
            this.parentTypeDescriptor = parentTypeDescriptor;
        }

        public BEDATATYPETypeConverter()
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, 
            System.Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            CultureInfo culture, object value)
        {
            // Only a value whose exact type is string is parsed. Other types go to the base, which
            // throws NotSupportedException for types it cannot handle.
            if (value.GetType() == typeof(string))
            {
                // BEDATATYPE Enum Converter
                return BEDATATYPENameConverter.DataTypeFromFriendlyName((string)value);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, 
            System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
           CultureInfo culture, object value, System.Type destinationType)
        {
            // The test is on the boxed value's exact type, so only a BEDATATYPE becomes a friendly
            // name. An int or another enum falls to the base, which uses ToString for string
            // targets.
            if (destinationType == typeof(string) &&
                value.GetType() == typeof(BEDATATYPE))
            {
                return BEDATATYPENameConverter.DataTypeToFriendlyName((BEDATATYPE)value);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Forward the other methods unchanged...
        /// </summary>
        public override bool GetStandardValuesSupported(
           ITypeDescriptorContext context)
        {
            // BEDATATYPETypeDescriptor passes in the parent provider's descriptor, not itself, so
            // this call reaches the parent's converter instead of coming back here.
            return parentTypeDescriptor.GetConverter().GetStandardValuesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(
            ITypeDescriptorContext context)
        {
            return parentTypeDescriptor.GetConverter().GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(
            ITypeDescriptorContext context)
        {
            return parentTypeDescriptor.GetConverter().GetStandardValuesExclusive(context);
        }
    }
}
