/*
 * Lets property grids and other TypeDescriptor users show Interop.DataSource.BEDATATYPE values as
 * friendly names. BEDATATYPETypeDescriptionProvider wraps the type's existing provider and, for
 * BEDATATYPE only, returns a BEDATATYPETypeDescriptor. That descriptor's GetConverter returns a
 * BEDATATYPETypeConverter built around the original descriptor. The converter turns strings and
 * enum values into each other through BEDATATYPENameConverter, while the list of standard values
 * still comes from the original descriptor's converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class BEDATATYPETypeConverter : TypeConverter
    {
        /// <summary>
        /// Descriptor whose own converter answers the standard-value questions. It stays null when
        /// the parameterless constructor is used, so such instances should only be used for string
        /// conversion.
        /// </summary>
        private readonly ICustomTypeDescriptor mParentTypeDescriptor;

        public BEDATATYPETypeConverter(ICustomTypeDescriptor parentTypeDescriptor) 
        {
            mParentTypeDescriptor = parentTypeDescriptor;
        }

        public BEDATATYPETypeConverter() 
        {
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string)) 
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Strings are parsed as friendly names, not as enum member names. Any other source
            // type goes to the base converter.
            if (value.GetType() == typeof(string))
            {
                return BEDATATYPENameConverter.DataTypeFromFriendlyName((string)value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
        {
            if (destinationType == typeof(string)) 
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) 
        {
            // Both tests must pass. A value that is not a BEDATATYPE, or a destination other than
            // string, is left to the base TypeConverter.
            if (destinationType == typeof(string) &&
                value.GetType() == typeof(Interop.DataSource.BEDATATYPE))
            {
                return BEDATATYPENameConverter.DataTypeToFriendlyName((Interop.DataSource.BEDATATYPE)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Delegating keeps the standard values and their exclusivity the same as the wrapped
        /// descriptor's converter would give, so only the displayed text changes.
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) 
        {
            return mParentTypeDescriptor.GetConverter().GetStandardValuesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) 
        {
            return mParentTypeDescriptor.GetConverter().GetStandardValues(context);
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) 
        {
            return mParentTypeDescriptor.GetConverter().GetStandardValuesExclusive(context);
        }
    }

    public class BEDATATYPETypeDescriptionProvider : TypeDescriptionProvider 
    {
        private readonly TypeDescriptionProvider mBaseTypeDescriptionProvider;

        /// <summary>
        /// Passing the existing provider to the base constructor makes base.GetTypeDescriptor fall
        /// through to it for every type other than BEDATATYPE.
        /// </summary>
        public BEDATATYPETypeDescriptionProvider(Type type) : base(TypeDescriptor.GetProvider(type)) 
        {
            mBaseTypeDescriptionProvider = TypeDescriptor.GetProvider(type);
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance) 
        {
            if (objectType == typeof(Interop.DataSource.BEDATATYPE)) 
            {
                // The base descriptor is wrapped rather than replaced, so properties, attributes
                // and every other answer stay the same and only the converter differs.
                return new BEDATATYPETypeDescriptor(this, mBaseTypeDescriptionProvider.GetTypeDescriptor(objectType, instance), objectType);
            }
            return base.GetTypeDescriptor(objectType, instance);
        }
    }

    public class BEDATATYPETypeDescriptor : CustomTypeDescriptor
    {
        private BEDATATYPETypeDescriptionProvider mParentProvider;
        private readonly ICustomTypeDescriptor mParentTypeDescriptor;
        private readonly Type mObjectType;

        public BEDATATYPETypeDescriptor(
            BEDATATYPETypeDescriptionProvider provider, 
            ICustomTypeDescriptor parentTypeDescriptor, 
            Type objectType) : base(parentTypeDescriptor)
        {
            mParentProvider = provider;
            mObjectType = objectType;
            mParentTypeDescriptor = parentTypeDescriptor;
        }
        
        public override TypeConverter GetConverter() 
        {
            if (mObjectType == typeof(Interop.DataSource.BEDATATYPE)) 
            {
                // A new converter is made on every call, bound to the wrapped descriptor so that
                // its standard-value methods can reach the original converter.
                return new BEDATATYPETypeConverter(mParentTypeDescriptor);
            }
            return mParentTypeDescriptor.GetConverter();
        }
    }
}
