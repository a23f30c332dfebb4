namespace Peldevio.ApplicationFramework.Interfaces.Bindings
{
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Extension methods to be applied on objects that implements IStructuredBindingMapper
    /// </summary>
    public static class StructuredBindingMapperExtensions
    {
        /// <summary>
        /// Gets the default property name from the specified IStructuredBindingMapper.
        /// </summary>
        /// <param name="extendedObject">The extended object.</param>
        /// <returns>PropertyDescriptor of default property.</returns>
        /// <exception cref="Core.Utilities.Assertion.AssertionException">Thrown when class does not have a
        /// StructuredDefaultPropertyAttribute.</exception>
        public static string GetStructuredDefaultProperty(this IStructuredBindingMapperIde extendedObject)
        {
            // The descriptor comes from a cache keyed only by the runtime type, so every instance
            // of one class shares the same default property; per-instance state never changes the
            // result.
            PropertyDescriptor property = GetStructuredDefaultPropertyDescriptor(extendedObject);
            // A null descriptor means the class declares no default property; the assertion stops
            // here so the name lookup below never dereferences null.
            Assert.IsNotNull(property, "Class must have a {0}.".CurrentCultureFormat(typeof(StructuredDefaultPropertyAttribute).Name));

            return property.Name;
        }

        /// <summary>
        /// Gets the default property descriptor for the specified IStructuredBindingMapper.
        /// </summary>
        /// <param name="extendedObject">The extended object.</param>
        /// <returns>Default property descriptor.</returns>
        public static PropertyDescriptor GetStructuredDefaultPropertyDescriptor(this IStructuredBindingMapperIde extendedObject)
        {
            // Extension calls on a null reference reach this line, and GetType then throws
            // NullReferenceException.
            return StructuredDefaultPropertyDescriptorCache.GetStructuredDefaultProperty(extendedObject.GetType());
        }
    }
}
