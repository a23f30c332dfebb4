namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using System.Reflection;
    using Core.Api.DataSource;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interop.DataSource;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    ///     The GlobalDataItemTypeConverter
    /// </summary>
    public class GlobalDataItemTypeConverter : TypeConverter
    {
        /// <summary>
        ///     CanConvertTo method - Returns whether this converter can convert the object to the specified type
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <param name="destinationType"> destination type is the type which is to be converted.</param>
        /// <returns>
        ///     return a value indicating whether this converter can convert an object to the given destination
        ///     type using the context.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Always return true so that input data from user will be converted to InstanceDescriptor
            // to generate code .
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        ///     GetCreateInstanceSupported method - used to check whether changes has been done to the dataItem properties
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <returns> Return true if the changes has been done to the dataItem properties</returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        ///     ConvertTo method - converts a GlobalDataItem to a DataItem object
        /// </summary>
        /// <param name="context"> ComponentModel class which controls the context of the type conversion </param>
        /// <param name="culture"> culture is the specified culture which is to be converted  </param>
        /// <param name="value"> value is the value to be checked whether it is of type DataItem  </param>
        /// <param name="destinationType"> destination type is the type which is to be converted</param>
        /// <returns> object the value converted into a particular type</returns>
        public override object ConvertTo(
            ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Could not get property as object
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // Converts DataItem to InstanceDescriptor
            if (destinationType == typeof(InstanceDescriptor))
            {
                if (value is GlobalDataItem dataItem)
                {
                    return ConvertTo(dataItem);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        ///     method links InstanceDescriptor to the Type
        /// </summary>
        /// <param name="value">value is the DataItem member values in DataItem.Designer.cs file</param>
        /// <returns>instance descriptor for the DataItem Type</returns>
        private InstanceDescriptor ConvertTo(GlobalDataItem value)
        {
            // The constructor is looked up on the value's runtime type, so a type derived from
            // GlobalDataItem must declare a public constructor with exactly this signature. A
            // subclass that overrides GetConstructorArgumentTypes must also override
            // GetConstructorArgumentValues, so the two lists stay aligned index by index.
            var constructorArgumentTypes = this.GetConstructorArgumentTypes();
            var memberInfo = value.GetType().GetConstructor(constructorArgumentTypes);
            if (memberInfo == null)
            {
                throw new MissingMethodException(
                    string.Format(
                        TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate,
                        typeof(GlobalDataItem).Name));
            }

            var constructorArgumentValues = this.GetConstructorArgumentValues(value);
            // Passing false for isComplete tells the code serializer that the constructor call
            // alone does not fully describe the object. The serializer may then also emit property
            // assignments after the constructor call.
            return new InstanceDescriptor(memberInfo, constructorArgumentValues, false);
        }

        /// <summary>
        ///     The CreateInstance method
        /// </summary>
        /// <param name="context">The Component Model Class</param>
        /// <param name="propertyValues">
        ///     The value of the DataItem property which is used to create an instance of the
        ///     DataItem Type
        /// </param>
        /// <returns>The value of the data item type</returns>
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            return this.CreateDataItemOfType<GlobalDataItem>(propertyValues);
        }

        /// <summary>
        /// Creates the value of with the specified type.
        /// </summary>
        /// <typeparam name="T">The type of the object</typeparam>
        /// <param name="propertyValues">The property values to be assigned the to new created item</param>
        /// <returns>The instance of the specified type with the set the properties</returns>
        protected T CreateDataItemOfType<T>(System.Collections.IDictionary propertyValues) where T : GlobalDataItem
        {
            Type[] argumentTypes;
            string typesForException;
            try
            {
                var arguments = this.GetConstructorArgumentValues(propertyValues);
                // The constructor is matched on the runtime types of the gathered values, not on
                // GetConstructorArgumentTypes. A null value, such as a missing name or
                // description, can only fill a string parameter, so it is matched as string.
                argumentTypes = arguments.Select(argument => argument?.GetType() ?? typeof(string)).ToArray();

                // This list of assembly-qualified type names exists only to make the
                // missing-constructor message say which signature was tried.
                typesForException = string.Join(dgk.aair(52412), argumentTypes.Select(type => type.AssemblyQualifiedName));

                // GetConstructor needs an exact match of types in order. When optional keys are
                // absent, the list is shorter and so selects a constructor with fewer parameters,
                // or none.
                var constructorInfo = typeof(T).GetConstructor(argumentTypes);

                if (constructorInfo == null)
                {
                    throw new MissingMethodException(
                        string.Format(
                            TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate,
                            dgk.aair(52394),
                            typesForException));
                }

                // The cast to T holds because the constructor was taken from typeof(T).
                return (T)constructorInfo.Invoke(arguments);
            }
            catch (InvalidCastException invalidCastException)
            {
                throw new ArgumentException(dgk.aair(52377), dgk.aair(52359), invalidCastException);
            }
            catch (NullReferenceException nullReferenceException)
            {
                throw new ArgumentException(dgk.aair(52377), dgk.aair(52359), nullReferenceException);
            }
        }

        /// <summary>
        /// Gets the constructor argument type.
        /// </summary>
        /// <returns>Returns an array of all constructor argument types</returns>
        protected virtual Type[] GetConstructorArgumentTypes()
        {
            // Index order is the constructor's parameter order and must match
            // GetConstructorArgumentValues(GlobalDataItem) position for position. For example,
            // index 12 is GlobalDataType and index 14 is ArraySize.
            var constructorArgumentTypes = new Type[17];
            constructorArgumentTypes[0] = typeof(string);
            constructorArgumentTypes[1] = typeof(BEDATATYPE);
            constructorArgumentTypes[2] = typeof(short);
            constructorArgumentTypes[3] = typeof(double);
            constructorArgumentTypes[4] = typeof(double);
            constructorArgumentTypes[5] = typeof(short);
            constructorArgumentTypes[6] = typeof(bool);
            constructorArgumentTypes[7] = typeof(string);
            constructorArgumentTypes[8] = typeof(Core.Api.DataSource.AccessRights);
            constructorArgumentTypes[9] = typeof(string);
            constructorArgumentTypes[10] = typeof(bool);
            constructorArgumentTypes[11] = typeof(bool);
            constructorArgumentTypes[12] = typeof(BEDATATYPE);
            constructorArgumentTypes[13] = typeof(string);
            constructorArgumentTypes[14] = typeof(short);
            constructorArgumentTypes[15] = typeof(string);
            constructorArgumentTypes[16] = typeof(string);

            return constructorArgumentTypes;
        }

        /// <summary>
        /// Gets the constructor argument values.
        /// </summary>
        /// <param name="dataItem">The DataItem instance to extract the values from</param>
        /// <returns>Returns an array of constructor-values</returns>
        protected virtual object[] GetConstructorArgumentValues(GlobalDataItem dataItem)
        {
            // These are the same 17 positions as GetConstructorArgumentTypes, with each value
            // taken from the matching property of the item.
            var constructorArgumentValues = new object[17];
            constructorArgumentValues[0] = dataItem.Name;
            constructorArgumentValues[1] = dataItem.DataType;
            constructorArgumentValues[2] = dataItem.Size;
            constructorArgumentValues[3] = dataItem.Offset;
            constructorArgumentValues[4] = dataItem.Gain;
            constructorArgumentValues[5] = dataItem.IndexRegisterNumber;
            constructorArgumentValues[6] = dataItem.LogToAuditTrail;
            constructorArgumentValues[7] = dataItem.TriggerName;
            constructorArgumentValues[8] = dataItem.AccessRight;
            constructorArgumentValues[9] = dataItem.PollGroupName;
            constructorArgumentValues[10] = dataItem.AlwaysActive;
            constructorArgumentValues[11] = dataItem.NonVolatile;
            constructorArgumentValues[12] = dataItem.GlobalDataType;
            constructorArgumentValues[13] = dataItem.Description;
            constructorArgumentValues[14] = dataItem.ArraySize;
            constructorArgumentValues[15] = dataItem.ReadExpression;
            constructorArgumentValues[16] = dataItem.WriteExpression;

            return constructorArgumentValues;
        }

        /// <summary>
        /// Extracts the constructor argument values.
        /// </summary>
        /// <param name="propertyValues">The property values.</param>
        /// <returns>Returns an array of construcor arguments values</returns>
        protected virtual object[] GetConstructorArgumentValues(System.Collections.IDictionary propertyValues)
        {
            // Values are appended in constructor parameter order. Position is all that ties a
            // value to a parameter, so inserting or reordering a block changes which constructor
            // is matched.
            var arguments = new System.Collections.Generic.List<object>();

            // name
            arguments.Add((string)propertyValues[dgk.aair(52324)]);

            // datatype
            if (propertyValues[dgk.aair(53242)] is BEDATATYPE)
            {
                arguments.Add(propertyValues[dgk.aair(53242)]);
            }
            else
            {
                // Convert.ToString turns null into an empty string, which Enum.Parse rejects with
                // ArgumentException. Names are matched case-sensitively.
                arguments.Add((BEDATATYPE)Enum.Parse(typeof(BEDATATYPE), Convert.ToString(propertyValues[dgk.aair(53242)])));
            }

            // size
            if (propertyValues[dgk.aair(53218)] is short)
            {
                arguments.Add(propertyValues[dgk.aair(53218)]);
            }
            else
            {
                // A non-string value fails the cast with InvalidCastException. Text outside the
                // range of short, -32768 to 32767, throws OverflowException.
                arguments.Add(short.Parse((string)propertyValues[dgk.aair(53218)]));
            }

            // offset
            if (propertyValues[dgk.aair(53223)] is double)
            {
                arguments.Add(propertyValues[dgk.aair(53223)]);
            }
            else
            {
                // The text goes through NumberStringConverter before double.Parse, which reads it
                // with the current culture's decimal separator.
                arguments.Add(double.Parse(NumberStringConverter.ConvertToLocalDecimalString((string)propertyValues[dgk.aair(53223)])));
            }

            // proportion
            if (propertyValues[dgk.aair(53197)] is double)
            {
                arguments.Add(propertyValues[dgk.aair(53197)]);
            }
            else
            {
                // This gain is held as a double and parsed the same way as the offset.
                arguments.Add(double.Parse(NumberStringConverter.ConvertToLocalDecimalString((string)propertyValues[dgk.aair(53197)])));
            }

            // indexregisternumber
            if (propertyValues[dgk.aair(53186)] is short)
            {
                arguments.Add(propertyValues[dgk.aair(53186)]);
            }
            else
            {
                arguments.Add(short.Parse((string)propertyValues[dgk.aair(53186)]));
            }

            // logtoaudittrail
            if (propertyValues[dgk.aair(49417)] is bool)
            {
                arguments.Add(propertyValues[dgk.aair(49417)]);
            }
            else
            {
                // bool.Parse accepts only "True" or "False", ignoring case and surrounding white
                // space.
                arguments.Add(bool.Parse((string)propertyValues[dgk.aair(49417)]));
            }

            // triggername
            arguments.Add((string)propertyValues[dgk.aair(49913)]);

            // access rights
            if (propertyValues.Contains(dgk.aair(49909)))
            {
                // This may add nothing when the access-right text is blank.
                ExtractConstructorArgumentValues(propertyValues, arguments);
            }

            // poll group name
            if (propertyValues.Contains(dgk.aair(49889)))
            {
                arguments.Add((string)propertyValues[dgk.aair(49889)]);
            }

            // always active
            if (propertyValues.Contains(dgk.aair(49827)))
            {
                if (propertyValues[dgk.aair(49827)] is bool)
                {
                    arguments.Add(propertyValues[dgk.aair(49827)]);
                }
                else
                {
                    arguments.Add(bool.Parse((string)propertyValues[dgk.aair(49827)]));
                }
            }

            // non-volatile
            if (propertyValues.Contains(dgk.aair(49810)))
            {
                if (propertyValues[dgk.aair(49810)] is bool)
                {
                    arguments.Add((bool)propertyValues[dgk.aair(49810)]);
                }
                else
                {
                    arguments.Add(bool.Parse((string)propertyValues[dgk.aair(49810)]));
                }
            }

            // default value
            if (propertyValues.Contains(dgk.aair(50433)))
            {
                // The raw value is wrapped in VariantValue as-is, without parsing, whatever its
                // type.
                arguments.Add(new VariantValue(propertyValues[dgk.aair(50433)]));
            }

            // global datatype
            if (propertyValues.Contains(dgk.aair(55400)))
            {
                if (propertyValues[dgk.aair(55400)] is BEDATATYPE)
                {
                    arguments.Add(propertyValues[dgk.aair(55400)]);
                }
                else
                {
                    arguments.Add((BEDATATYPE)Enum.Parse(typeof(BEDATATYPE), Convert.ToString(propertyValues[dgk.aair(55400)])));
                }
            }

            // Description
            if (propertyValues.Contains(dgk.aair(55319)))
            {
                arguments.Add(propertyValues[dgk.aair(55319)]);
            }

            // Arrays Size
            if (propertyValues.Contains(dgk.aair(55299)))
            {
                // Either branch boxes a short, so the argument's type is always short.
                arguments.Add(propertyValues[dgk.aair(55299)] is short ? propertyValues[dgk.aair(55299)] : short.Parse((string)propertyValues[dgk.aair(55299)]));
            }

            // ReadExpression
            var singleStringArgumentName = dgk.aair(55718);
            if (propertyValues.Contains(singleStringArgumentName))
            {
                // Read and write expressions are added as they stand, with no type check. A null
                // value is later matched as a string.
                arguments.Add(propertyValues[singleStringArgumentName]);
            }

            // WriteExpression
            singleStringArgumentName = dgk.aair(55701);
            if (propertyValues.Contains(singleStringArgumentName))
            {
                arguments.Add(propertyValues[singleStringArgumentName]);
            }

            return arguments.ToArray();
        }

        /// <summary>
        /// Extracts the constructor argument values.
        /// </summary>
        /// <param name="propertyValues">The property values.</param>
        /// <param name="arguments">The arguments.</param>
        private static void ExtractConstructorArgumentValues(System.Collections.IDictionary propertyValues, System.Collections.Generic.List<object> arguments)
        {
            // A typed AccessRights value is used directly. Anything else is read as the enum
            // member name.
            if (propertyValues[dgk.aair(55904)] is AccessRights)
            {
                arguments.Add(propertyValues[dgk.aair(55904)]);
            }
            else
            {
                var argumentName = System.Convert.ToString(propertyValues[dgk.aair(55904)]);
                try
                {
                    // Blank or white-space text adds no argument, so access rights count as
                    // absent.
                    if (!string.IsNullOrWhiteSpace(argumentName))
                    {
                        arguments.Add((AccessRights)Enum.Parse(typeof(AccessRights), argumentName));
                    }
                }
                catch (Exception exception)
                {
                    // The failed text is put into the message, and the parse error is kept as the
                    // inner exception.
                    throw new ArgumentException(dgk.aair(55894) + argumentName + dgk.aair(56410), exception);
                }
            }
        }
    }
}
