using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Converters
{
    /// <summary>
    /// Maps the properties named by a subclass, in order, onto constructor parameters, both for
    /// writing code and for rebuilding an instance from edited property values.
    /// </summary>
    public abstract class PropertiesToCtorArgsTypeConverter<T> : TypeConverter
    {

        /// <summary>
        /// Returns whether this converter can convert the object to the specified type, using the specified context.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"/> that represents the type you want to convert to.</param>
        /// <returns>True if this converter can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Determines if a new instance of the object can be created for the specified source object using the PropertiesToCtorArgsType converter.
        /// </summary>
        /// <param name="context">A type descriptor through which additional context can be provided.</param>
        /// <returns>
        /// true to specify that the <see cref="M:System.ComponentModel.TypeConverter.CreateInstance(System.ComponentModel.ITypeDescriptorContext,System.Collections.IDictionary)"/> method should be called to create the converter.
        /// </returns>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Makes property grids call CreateInstance with all property values instead of setting
            // properties on the existing object.
            return true;
        }

        /// <summary>
        /// Converts the given value object to the specified type.
        /// </summary>
        /// <param name="context">A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type to convert the object to.</param>
        /// <returns>The converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Arguments input validation
            if (destinationType == null)
            {
                // The exception's parameter name here is a resource text, not the literal argument
                // name.
                throw new ArgumentNullException(GlobalExceptionTexts.DestinationTypeCanNotBeNull);
            }

            if (destinationType == typeof(InstanceDescriptor))
            {
                // Check if the value passed in is of the proper type
                if (value is T)
                {
                    var instance = (T)value;
                    return GetInstanceDescriptor(instance);
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Creates an object from a collection of values.
        /// </summary>
        /// <param name="context">A type descriptor through which additional context can be provided.</param>
        /// <param name="propertyValues">A dictionary of new property values whose keys are the names of the properties being set.</param>
        /// <returns>
        /// A new object
        /// </returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return CreateObjectOfType(propertyValues);
        }

        /// <summary>
        /// The constructor is looked up from the declared types of the properties, so values of a
        /// derived type, or nulls, are passed to the matching constructor.
        /// </summary>
        protected T CreateObjectOfType(IDictionary propertyValues)
        {
            try
            {
                // A missing dictionary key gives a null argument.
                var argumentValues = GetConstructorArgumentValues(propertyValues);
                var propertyInfosConstructor = GetConstructorArgumentTypes();
                var constructor = typeof(T).GetConstructor(propertyInfosConstructor);
                var constructorExists = constructor != null;
                if (!constructorExists)
                {
                    // Thrown when no constructor takes exactly the property types, in property order.
                    throw new MissingMethodException(string.Format(TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate, typeof(T).Name));
                }
                return (T)constructor.Invoke(argumentValues);
            }
            catch (InvalidCastException e)
            {
                // Cast and null-reference failures, such as a null propertyValues, are turned into
                // an ArgumentException on propertyValues, keeping the original as inner exception.
                throw new ArgumentException("GetConstructorArgumentValues do not match type.", "propertyValues", e);
            }
            catch (NullReferenceException e)
            {
                throw new ArgumentException("GetConstructorArgumentValues do not match type.", "propertyValues", e);
            }
        }
        /// <summary>
        /// Looks up the constructor on the object's actual type using the declared property types,
        /// so a derived class must expose the same signature.
        /// </summary>
        private InstanceDescriptor GetInstanceDescriptor(T obj)
        {
            var ctorArgTypes = GetConstructorArgumentTypes();
            var constructor = obj.GetType().GetConstructor(ctorArgTypes);
            if (constructor == null)
            {
                throw new MissingMethodException(string.Format(TextsIde.CouldNotFindAMatchingConstructorOnClassOrDerivate, typeof(T).Name));
            }
            var arguments = GetConstructorArgumentValues(obj);
            // False marks the descriptor incomplete, so the serializer may still write property
            // assignments after the constructor call.
            return new InstanceDescriptor(constructor, arguments, false);
        }

        /// <summary>
        /// Order matters: it must match the constructor parameter order, since types and values are
        /// both taken in this sequence.
        /// </summary>
        protected abstract IEnumerable<PropertyInfo> GetPropertiesInfosThatAreArgumentsInAConstructor();

        protected virtual Type[] GetConstructorArgumentTypes()
        {
            var defaultTags = GetPropertiesInfosThatAreArgumentsInAConstructor();
            return defaultTags.Select(p => p.PropertyType).ToArray();
        }

        protected virtual object[] GetConstructorArgumentValues(T obj)
        {
            return GetPropertiesInfosThatAreArgumentsInAConstructor()
                .Select(p => p.GetValue(obj, null)).ToArray();
        }

        protected virtual object[] GetConstructorArgumentValues(IDictionary propertyValues)
        {
            var propertyNames = GetPropertiesInfosThatAreArgumentsInAConstructor().Select(p => p.Name).ToArray();
            var getConstructorArguments = new List<object>(propertyNames.Length);
            foreach (var propertyName in propertyNames)
            {
                // An IDictionary indexer returns null for a missing key rather than throwing, so
                // absent properties become null arguments.
                getConstructorArguments.Add(propertyValues[propertyName]);
            }
            return getConstructorArguments.ToArray();
        }
    }
}
