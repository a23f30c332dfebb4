using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    /// <summary>
    ///     TypeConverter for the VariantValue Type
    /// </summary>
    public class VariantValueTypeConverter : TypeConverter
    {
        /// <summary>
        /// Determines whether the data type of this converter can 
        /// convert the object to the data type of the converter.
        /// </summary>
        /// <param name="destinationType">The <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>
        /// <c>true</c> if the data type of this converter can 
        /// be converted to an instance of the collection; otherwise, 
        /// <c>false</c>.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // MarkupExtension is listed so that XAML serialization can ask for a
            // VariantValueMarkupExtension; InstanceDescriptor serves code serialization.
            return ((destinationType == typeof(InstanceDescriptor))
                || (destinationType == typeof(MarkupExtension))
                || base.CanConvertTo(context, destinationType));
        }

        /// <summary>
        /// Determines whether the data type of this converter can 
        /// convert the object to the data type of the converter.
        /// </summary>
        /// <param name="sourceType">The destination.</param>
        /// <param name="context">The context.</param>
        /// <returns>
        /// <c>true</c> if the data type of this converter can 
        /// be converted to an instance of the collection; otherwise, 
        /// <c>false</c>.
        /// </returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Determines whether the data type of this converter can 
        /// be converted to an instance of the VariantValue.
        /// </summary>
        /// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>
        /// <c>true</c> if the data type of this converter can 
        /// be converted to an instance of the 
        /// <see cref="VariantValue"/>; otherwise, 
        /// <c>false</c>.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Converts the specified value to a VariantValue.
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <returns>
        /// The converted <see cref="VariantValue"/> instance.
        /// </returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // value.GetType() is called directly, so a null value throws NullReferenceException
            // here instead of reaching the base converter.
            if (value.GetType() == typeof(string))
            {
                // The string is wrapped as is; no parsing into another type happens, so "12" stays
                // a string value.
                return new VariantValue(value);
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converts the specified value as a <see cref="VariantValue"/> to a specified type using the specified context.
        /// </summary>
        /// <param name="context">Provides a format context.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="value">The value to convert.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// 	<paramref name="destinationType"/> is <see langword="null" />.
        /// </exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            // Non-VariantValue inputs, including null, skip this branch and fall through to the
            // base converter.
            if (
                (destinationType == typeof(InstanceDescriptor))
                && (value is VariantValue))
            {
                return ConvertToInstanceDescriptor((VariantValue)value);
            }

            // For XAML output the value is wrapped in a markup extension rather than turned into
            // text.
            if (destinationType == typeof(MarkupExtension) && value is VariantValue)
            {
                return new VariantValueMarkupExtension((VariantValue)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        private static InstanceDescriptor ConvertToInstanceDescriptor(VariantValue variantValue)
        {
            // The single-object constructor is chosen for every value, even when an empty argument
            // list is built below.
            ConstructorInfo constructorInfo = typeof(VariantValue).GetConstructor(new[] { typeof(object) });

            // A null VariantValue yields an empty argument list, which does not match the
            // single-parameter constructor selected above.
            object[] values = variantValue != null ? new object[] { variantValue.Value } : new object[] { };

            return new InstanceDescriptor(constructorInfo, values, true);
        }
    }
}
