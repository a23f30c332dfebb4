namespace Peldevio.ApplicationFramework.Common.Interfaces.Bindings
{
    using System.ComponentModel;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;

    /// <summary>
    /// Extension methods for the <see cref="IStructuredBindingMapperIde"/>.
    /// </summary>
    public static class StructuredBindingMapperExtensions
    {
        /// <summary>
        /// Gets the PID of the default property in a structured object.
        /// </summary>
        public static string GetStructuredDefaultProperty(this IStructuredBindingMapperIde extendedObject)
        {
            var structuredDefaultPropertyDescriptor = extendedObject.GetStructuredDefaultPropertyDescriptor();

            // A structured type without a property carrying StructuredDefaultPropertyAttribute
            // fails this assertion; the message names the attribute and the offending type.
            Assert.IsNotNull(structuredDefaultPropertyDescriptor, "No property having the '{0}' is found in the type '{1}'".CurrentCultureFormat(typeof(StructuredDefaultPropertyAttribute).Name, extendedObject.GetType().Name));
            return structuredDefaultPropertyDescriptor.Name;
        }

        /// <summary>
        /// Gets the <see cref="PropertyDescriptor"/> of the default property in a structured object.
        /// </summary>
        public static PropertyDescriptor GetStructuredDefaultPropertyDescriptor(this IStructuredBindingMapperIde extendedObject)
        {
            // Keyed by the runtime type, so subclasses are looked up separately from their base
            // type.
            return StructuredDefaultPropertyDescriptorCache.GetStructuredDefaultProperty(extendedObject.GetType());
        }
    }
}
