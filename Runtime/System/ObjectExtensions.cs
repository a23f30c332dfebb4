using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System
{
    /// <summary>
    /// Easy utilities for dealing with the reflection namespace.
    /// </summary>
    public static partial class ObjectExtensions
    {
        /// <summary>
        /// Casts a value to the given type.
        /// </summary>
        /// <typeparam name="T">Type to cast the class as.</typeparam>
        /// <param name="value">Object we are casting.</param>
        /// <returns>A casted class.</returns>
        public static T CastTo<T>(this object value) where T : class
        {
            return (T)value;
        }

        /// <summary>
        /// Compares the properties of two items of the same type.
        /// </summary>
        /// <typeparam name="T">Object type to compare.</typeparam>
        /// <param name="extendedObject">Item we are comparing with this.</param>
        /// <param name="comparedObject">Item we are comparing to
        /// <see cref="extendedObject"/>.</param>
        /// <param name="ignorePropertyNames">Names of the properties
        /// to skip during comparison.</param>
        /// <returns>True if the properties are the same, false otherwise.</returns>
        /// <remarks>Useful for comparing a set of values in the UI, 
        /// especially for enabling a save function.</remarks>
        public static bool PublicPropertiesEquals<T>(this T extendedObject,
            T comparedObject, params string[] ignorePropertyNames)
            where T : class
        {
            if (extendedObject == null || comparedObject == null)
                return extendedObject == comparedObject;
            
            var ignoreList = new List<string>(ignorePropertyNames);
            Type type = typeof(T);
            var differences = from e in type.GetProperties(BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.Instance)
                              where !ignoreList.Contains(e.Name)
                              select new { propertyInfo = e, 
                                  valueA = type.GetProperty(e.Name).GetValue(extendedObject, null)
                              } into e
                              select new { first = e, valueB = type.GetProperty(e.propertyInfo.Name).GetValue(comparedObject, null) } into e
                              where ValuesDiffer(e.first.valueA, e.valueB)
                              select e.first.valueA;

            return !differences.Any();
        }

        /// <summary>
        /// Gets the attributes of the given type declared on a type, or on the type of an object.
        /// </summary>
        public static IEnumerable<TAttribute> GetAttributes<TAttribute>(this object attributeProvider)
        {
            object maybeType = attributeProvider;
            Core.Utilities.Assertion.Assert.IsNotNull(maybeType, TextResources.DecodeString("", 60789));

            return System.Linq.Enumerable.Cast<TAttribute>(((Type)(maybeType is Type ? maybeType : attributeProvider.GetType())).GetCustomAttributes(typeof(TAttribute), true));
        }

        private static bool ValuesDiffer(object valueA, object valueB)
        {
            if (valueA == valueB)
                return false;

            return valueA == null || !valueA.Equals(valueB);
        }
    }
}
