/*
 * Lets design-time code serialization describe an AliasValueCF as a call to its two-string
 * constructor, passing Name and then Value; every other conversion goes to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Alias.Entities;

namespace Peldevio.ApplicationFramework.Tools.Screen.Alias.Converters
{
    public class AliasValueCFTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // The cast throws if value is not an AliasValueCF.
                var aliasValueOcf = (AliasValueCF) value;
                var type = typeof(AliasValueCF);
                ConstructorInfo constructor = type.GetConstructor(new Type[] {typeof(String), typeof(String)});
                // The argument order must match the constructor signature, so Name "A" with Value
                // "1" is described as new AliasValueCF("A", "1").
                string[] argument = new string[] {aliasValueOcf.Name, aliasValueOcf.Value};
                ICollection args = argument;
                return new InstanceDescriptor(constructor, args);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
