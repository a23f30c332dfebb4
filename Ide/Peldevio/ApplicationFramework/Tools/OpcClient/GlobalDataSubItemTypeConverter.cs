/*
 * Type converter that lets the designer persist and rebuild GlobalDataSubItem values. For code
 * serialization, ConvertTo produces an InstanceDescriptor that points at the item's five-argument
 * constructor (initial value, array index, name keys, name values, duplicate-event flag), together
 * with the item's current values. For property editing, GetCreateInstanceSupported returns true,
 * so CreateInstance receives a dictionary of property values. It then finds the constructor whose
 * parameter types match the runtime types of those values and invokes it. The protected virtual
 * argument methods define that constructor shape, so the type array and both value arrays must
 * agree in order and count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class GlobalDataSubItemTypeConverter : TypeConverter
    {
        // Overrides the CanConvertTo method of TypeConverter. 
        //The ITypeDescriptorContext interface provides the context for the
        //conversion. Typically, this interface is used at design time to 
        //provide information about the design-time container.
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
            // Returning true tells property grid hosts to rebuild the object through
            // CreateInstance when one of its properties is edited, instead of setting the property
            // on the existing instance.
            return true;
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException(Texts.ConverterDestinationTypeIsNull);
            }

            // Converts the sub item object to the specified type. 
            if (destinationType == typeof(InstanceDescriptor))
            {
                var globalDataSubItem = value as GlobalDataSubItem;
                // Any other value, including null, falls through to the base conversion.
                if (globalDataSubItem != null)
                {
                    return CreateInstanceDescriptor(globalDataSubItem);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        // Overrides teh CreateInstance method of TypeConverter.
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return CreateGlobalDataSubItem(propertyValues);    
        }

        protected GlobalDataSubItem CreateGlobalDataSubItem(IDictionary propertyValues)
        {
            try
            {
                // The order of these steps matters: the types are taken before empty initial
                // values become null, so the constructor lookup still sees VariantValue and does
                // not fail on a null argument.
                object[] values = GetConstructorArgumentValues(propertyValues);
                // A null value from the dictionary makes GetType throw NullReferenceException,
                // which the catch below rewraps as ArgumentException.
                Type[] paramTypes = GetTypesForArgumentValues(values);
                ReplaceEmptyVariantValueWithNull(values);
                
                // Only values whose keys are present are passed, so the signature depends on the
                // dictionary. For example, without ArrayIndex the lookup asks for a four-parameter
                // constructor; if none exists, the MissingMethodException below is thrown and is
                // not caught here.
                ConstructorInfo ctorInfo = typeof(GlobalDataSubItem).GetConstructor(paramTypes);
                if (ctorInfo == null)
                {
                    throw new MissingMethodException(string.Format(TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate, typeof(GlobalDataSubItem).Name));
                }
                return (GlobalDataSubItem)ctorInfo.Invoke(values);

            }
            catch (InvalidCastException ex)
            {
                // Cast and null failures are reported as ArgumentException naming propertyValues,
                // with the original exception kept as the inner exception.
                throw new ArgumentException(TextsIde.ConverterUnableToCreateInstance, "propertyValues", ex);
            }
            catch (NullReferenceException ex)
            {
                throw new ArgumentException(TextsIde.ConverterUnableToCreateInstance, "propertyValues", ex);
            }
        }

        private static void ReplaceEmptyVariantValueWithNull(object[] constructorArgs)
        {
            for (int i = 0; i < constructorArgs.Length; i++)
            {
                var variantValue = constructorArgs[i] as VariantValue;
                // An initial value wrapping an empty string counts as no value. For example,
                // InitialValue "" becomes new VariantValue("") and is passed to the constructor as
                // null.
                if (variantValue != null && variantValue == (new VariantValue(String.Empty)))
                {
                    constructorArgs[i] = null;
                }
            }
        }

        private InstanceDescriptor CreateInstanceDescriptor(GlobalDataSubItem globalDataSubItem)
        {
            Type[] paramTypes = GetConstructorArgumentTypes();
            // Uses the item's runtime type, so a derived type must itself declare a constructor
            // with these five parameter types.
            ConstructorInfo ctorInfo = globalDataSubItem.GetType().GetConstructor(paramTypes);
            if (ctorInfo == null)
            {
                throw new MissingMethodException(string.Format(TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate, typeof(GlobalDataSubItem).Name));
            }

            object[] paramValues = GetConstructorArgumentValues(globalDataSubItem);
            // isComplete set to true declares that the constructor call alone restores the object,
            // so the serializer adds no further property assignments.
            return new InstanceDescriptor(ctorInfo, paramValues, true);
        }

        private static Type[] GetTypesForArgumentValues(object[] args)
        {
            // The result keeps the order of args; a single null element throws here.
            return ((from object a in args select a.GetType()).ToArray());
        }

        /// <summary>
        /// Creates array with GlobalDataSubItem constructor argument types
        /// </summary>
        protected virtual Type[] GetConstructorArgumentTypes()
        {
            // Must stay aligned in order and count with both GetConstructorArgumentValues
            // overloads.
            var paramTypes = new Type[5];
            paramTypes[0] = typeof(VariantValue);
            paramTypes[1] = typeof(int);
            paramTypes[2] = typeof(string[]);
            paramTypes[3] = typeof(string[]);
            paramTypes[4] = typeof(bool);
            return (paramTypes);
        }

        /// <summary>
        /// Creates array with values of GlobalDataSubItem constructor aguments 
        /// </summary>
        /// <param name="globalDataSubItem">GlobalDataSubItem object</param>
        protected virtual object[] GetConstructorArgumentValues(GlobalDataSubItem globalDataSubItem)
        {
            var values = new object[5];
            values[0] = globalDataSubItem.InitialValue;
            values[1] = globalDataSubItem.ArrayIndex;
            // The name map is passed to the constructor as two separate arrays, its keys and then
            // its values.
            values[2] = globalDataSubItem.DataItemNames.Keys.ToArray(); //array of keys
            values[3] = globalDataSubItem.DataItemNames.Values.ToArray();   //array of values
            values[4] = globalDataSubItem.PreventDuplicateEvents;
            return values;
        }

        protected virtual object[] GetConstructorArgumentValues(IDictionary propertyValues)
        {
            var paramValues = new List<object>();

            // The raw initial value is wrapped in a VariantValue here. The other entries pass
            // through as stored, so their runtime types decide which constructor is found.
            if (propertyValues.Contains("InitialValue"))
                paramValues.Add(new VariantValue(propertyValues["InitialValue"]));

            if (propertyValues.Contains("ArrayIndex"))
                paramValues.Add(propertyValues["ArrayIndex"]);

            if (propertyValues.Contains("Keys"))
                paramValues.Add(propertyValues["Keys"]);

            if (propertyValues.Contains("Values"))
                paramValues.Add(propertyValues["Values"]);

            if (propertyValues.Contains("PreventDuplicateEvents"))
                paramValues.Add(propertyValues["PreventDuplicateEvents"]);

            // Keys are checked in constructor order, so a missing key shortens the array instead
            // of leaving a gap.
            return paramValues.ToArray();
        }
    }
}
