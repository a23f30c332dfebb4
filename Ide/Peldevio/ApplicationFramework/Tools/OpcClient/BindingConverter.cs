/*
 * Turns DynamicBinding objects into the InstanceDescriptor the designer serializer needs, and
 * rebuilds them from a dictionary of property values. ConvertTo picks the shortest DynamicBinding
 * constructor that still covers every property needing serialization. CreateInstance goes the
 * other way: it constructs a binding, then assigns the remaining formatting properties by
 * reflection. Both rely on two lazily built static arrays kept in step by index: propToWireUp
 * names the property that feeds each constructor parameter, and bindingConstructor gives that
 * parameter's type.
 */
using Core.Controls.Api.Bindings.PropertyBinders;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Assertion = global::Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class BindingConverter : ListBindingConverter
    {
        private static string[] wiredPropList;
        private static Type[] bindingConstructorTypeList;

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null) { throw new ArgumentNullException(nameof(destinationType)); }

            // Only DynamicBinding values get a custom descriptor; any other value or destination
            // type falls through to the base Binding converter.
            if (destinationType == typeof(InstanceDescriptor) && value is DynamicBinding)
            {
                var binding = (DynamicBinding)value;
                return this.GetInstanceDescriptor(binding);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            DynamicBinding newBinding = null;
            try
            {
                // An empty or missing converter entry selects the three-argument constructor, and
                // the other formatting values are applied afterwards by SetBindingProperty.
                if (string.IsNullOrEmpty(propertyValues[HeaderText.Converter]?.ToString()))
                {
                    newBinding = new DynamicBinding((string)propertyValues[HeaderText.PropertyName], propertyValues[HeaderText.DataSource],
                        (string)propertyValues[HeaderText.BindingMember]);
                }
                else
                {
                    newBinding = new DynamicBinding((string)propertyValues[HeaderText.PropertyName], propertyValues[HeaderText.DataSource],
                       (string)propertyValues[HeaderText.BindingMember], (bool)propertyValues[HeaderText.FormattingEnabled],
                       (DataSourceUpdateMode)propertyValues[HeaderText.UpdateDataSource], (IValueConverterCF)propertyValues[HeaderText.Converter]);
                }
                // Runs after either constructor, so formatting values already passed to the
                // six-argument constructor are assigned again, along with NullValue, FormatString
                // and FormatInfo, which neither constructor here takes.
                this.SetBindingProperty(propertyValues, newBinding);
            }
            catch (InvalidCastException invalidCastException)
            {
                // Casting a missing entry to bool or DataSourceUpdateMode unboxes null and throws
                // NullReferenceException, so both that and a wrong-typed entry reach the caller as
                // the same ArgumentException.
                throw new ArgumentException(Strings.InvalidPropertyValueObject, Exceptions.InvalidProperty, invalidCastException);
            }
            catch (NullReferenceException nullReferenceException)
            {
                throw new ArgumentException(Strings.InvalidPropertyValueObject, Exceptions.InvalidProperty, nullReferenceException);
            }
            return newBinding;
        }

        private void SetBindingProperty(System.Collections.IDictionary propertyValues, DynamicBinding binding)
        {
            // Starts at 3 to skip the null slots for the three values every constructor already
            // received.
            for (int index = 3; index < propToWireUp.Length; index++)
            {
                string name = propToWireUp[index];
                if (propertyValues.Contains(name))
                {
                    PropertyInfo propToSet = binding.GetType().GetProperty(name);
                    if (propToSet != null)
                    {
                        TypeConverter converter = null;
                        object value = propertyValues[name];
                        if (converter == null)
                        {
                            converter = TypeDescriptor.GetConverter(propToSet.PropertyType);
                        }
                        if (converter != null && value != null)
                        {
                            // The converter is applied only when it accepts the value's own type,
                            // e.g. a string "OnValidation" given for UpdateDataSource becomes the
                            // DataSourceUpdateMode value.
                            if (converter.CanConvertFrom(value.GetType()))
                            {
                                value = converter.ConvertFrom(value);
                            }
                        }
                        // A value is assigned only when, after any conversion, its runtime type
                        // equals the declared property type exactly; null or mismatched values
                        // leave the property as it was, without error.
                        if (value != null && value.GetType() == propToSet.PropertyType)
                        {
                            propToSet.SetValue(binding, value, null);
                        }
                    }
                }
            }
        }

        private InstanceDescriptor GetInstanceDescriptor(DynamicBinding binding)
        {
            bool isComplete = true;
            int propsStart = 0;

            ((System.Windows.Forms.Binding)binding).FormattingEnabled = true;

            int propsEnd;
            // Scans from the last slot back to the highest-index property that should be
            // serialized; the null at slot 2 stops the scan, so at least the three-argument
            // constructor is chosen. For example, if only FormatString (slot 7) needs saving,
            // propsEnd is 7 and an eight-parameter constructor is looked up, with slots 3 to 6
            // filled from the binding's current values.
            for (propsEnd = propToWireUp.Length - 1; propsEnd >= 0; propsEnd--)
            {
                if (propToWireUp[propsEnd] == null) { break; }
                PropertyDescriptor prop = TypeDescriptor.GetProperties(binding)[propToWireUp[propsEnd]];
                if (prop != null && prop.ShouldSerializeValue(binding)) { break; }
            }

            Type[] propTypes = new Type[propsEnd + 1];
            Array.Copy(bindingConstructor, propsStart, propTypes, 0, propTypes.Length);
            ConstructorInfo ctor = typeof(DynamicBinding).GetConstructor(propTypes);
            Assertion.Assert.IsNotNull(ctor, "No constructor for {0} found with args.".CurrentCultureFormat(typeof(DynamicBinding).Name));

            // build up the args for the constructor call
            object[] values = new object[propTypes.Length];
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(binding);
            for (int i = 0; i < values.Length; i++)
            {
                object value = null;
                switch (i)
                {
                    case 0:  // propertyName
                        value = binding.PropertyName;
                        break;
                    case 1:  // dataSource, gets special treatement
                        value = binding.DataSource;
                        break;
                    case 2:  // binding member, also gets special treatment
                        var bindingMemberInfo = binding.BindingMemberInfo;
                        value = bindingMemberInfo.BindingMember;
                        break;
                    default:
                        // Later arguments are read through the binding's property descriptors, by
                        // the name stored at the same index in propToWireUp.
                        value = props[propToWireUp[i]].GetValue(binding);
                        break;
                }

                values[i] = value;
            }
            return new InstanceDescriptor(ctor, values, isComplete);
        }

        /// <summary>
        /// Parameter types of the longest DynamicBinding constructor, in order; each index matches
        /// the property name at the same index in propToWireUp.
        /// </summary>
        private static Type[] bindingConstructor
        {
            get
            {
                if (bindingConstructorTypeList == null)
                {
                    bindingConstructorTypeList = new Type[]
                    {
                        typeof(string), 
                        typeof(object), 
                        typeof(string), 
                        typeof(bool), 
                        typeof(DataSourceUpdateMode), 
                        typeof(IValueConverterCF), 
                        typeof(object), 
                        typeof(string),
                        typeof(IFormatProvider),
                    };
                }
                return bindingConstructorTypeList;
            }
        }

        /// <summary>
        /// Property names in constructor-parameter order; the three leading nulls mark the
        /// positions read directly from PropertyName, DataSource and BindingMemberInfo.
        /// </summary>
        private static string[] propToWireUp
        {
            get
            {
                if (wiredPropList == null)
                {
                    wiredPropList = new string[]
                    {
                        null,
                        null,
                        null,
                        HeaderText.FormattingEnabled,
                        HeaderText.UpdateDataSource,
                        HeaderText.Converter,
                        nameof(System.Windows.Forms.Binding.NullValue),
                        nameof(System.Windows.Forms.Binding.FormatString),
                        nameof(System.Windows.Forms.Binding.FormatInfo)
                    };
                }
                return wiredPropList;
            }
        }
    }
}
