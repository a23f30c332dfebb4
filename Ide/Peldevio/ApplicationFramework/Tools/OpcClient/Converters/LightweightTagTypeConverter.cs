/*
 * Lets the designer serializer persist a LightweightTag as a constructor call. ConvertTo turns a
 * tag into an InstanceDescriptor that pairs its seven-argument constructor with the tag's current
 * values. Other conversions fall through to the base converter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    public class LightweightTagTypeConverter : TypeConverter
    {
        /// <summary>
        /// Signature of the constructor to look up; the order must match the arguments built in
        /// GetConstructorParameters, or values would reach the wrong parameters.
        /// </summary>
        static readonly Type[] constructorTypes = new[]
        {
            typeof(string),
            typeof(string),
            typeof(int),
            typeof(BEDATATYPE),
            typeof(bool),
            typeof(string),
            typeof(VariantValue)
        };

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            Assert.IsNotNull(destinationType, "destinationType");

            if (destinationType == typeof(InstanceDescriptor) && value is LightweightTag)
            {
                return GetInstanceDescriptor((LightweightTag)value);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        static InstanceDescriptor GetInstanceDescriptor(LightweightTag value)
        {
            var constructorTypes = GetConstructorTypes();
            // The lookup uses the runtime type, so a derived tag must declare a public constructor
            // with this exact signature or serialization throws MissingMethodException.
            var constructorInfo = value.GetType().GetConstructor(constructorTypes);

            if (constructorInfo == null)
            {
                throw new MissingMethodException(string.Format(TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate, nameof(LightweightTag)));
            }

            var arguments = GetConstructorParameters(value);

            // Passing false marks the descriptor incomplete, so the serializer also writes the
            // tag's remaining properties after the constructor call.
            return new InstanceDescriptor(constructorInfo, arguments, false);
        }

        static Type[] GetConstructorTypes()
        {
            return constructorTypes;
        }

        static object[] GetConstructorParameters(LightweightTag value)
        {
            var constructorParameters = new object[7];

            constructorParameters[0] = value.Name;
            constructorParameters[1] = value.DataItemFullName;
            // UpdateRate, AlwaysActive and Description are read through IBasicTag and the data
            // type through IDataItemProxySource, filling the int, bool, string and BEDATATYPE
            // slots of the signature.
            constructorParameters[2] = ((IBasicTag)value).UpdateRate;
            constructorParameters[3] = ((IDataItemProxySource)value).GlobalDataTypeOrDataTypeIfDefault;
            constructorParameters[4] = ((IBasicTag)value).AlwaysActive;
            constructorParameters[5] = ((IBasicTag)value).Description;
            constructorParameters[6] = value.InitialValue;

            return constructorParameters;
        }
    }
}
