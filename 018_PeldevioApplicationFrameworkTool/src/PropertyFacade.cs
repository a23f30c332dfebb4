using System.ComponentModel;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Reads the properties of designed objects the way the designer sees them (through the type
    /// descriptor, so designer filtering applies).
    /// </summary>
    public class PropertyFacade
    {
        /// <summary>
        /// The properties of the object.
        /// </summary>
        public static PropertyDescriptorCollection GetPropertyDescriptors(object component)
        {
            return TypeDescriptor.GetProperties(component);
        }

        /// <summary>
        /// The named property of the object, or null when it has none.
        /// </summary>
        public static PropertyDescriptor GetPropertyDescriptor(object component, string propertyName)
        {
            return component == null ? null : GetPropertyDescriptors(component).Find(propertyName, false);
        }

        /// <summary>
        /// The dependency property behind a property descriptor, or null when it is a plain property.
        /// </summary>
        public static DependencyProperty GetDependencyProperty(PropertyDescriptor propertyDescriptor)
        {
            return propertyDescriptor == null ? null : DependencyPropertyDescriptor.FromProperty(propertyDescriptor)?.DependencyProperty;
        }
    }
}
