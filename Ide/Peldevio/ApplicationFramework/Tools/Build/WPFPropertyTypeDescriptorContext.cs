using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The type descriptor context of a WPF property whose value is converted to its compact form:
    /// the WPF object as instance and the property's descriptor.
    /// </summary>
    internal sealed class WPFPropertyTypeDescriptorContext : ITypeDescriptorContext
    {
        public WPFPropertyTypeDescriptorContext(object instance, PropertyDescriptor propertyDescriptor)
        {
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
        }

        public IContainer Container => (Instance as IComponent)?.Site?.Container;

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }

        public object GetService(Type serviceType)
        {
            return (Instance as IComponent)?.Site?.GetService(serviceType);
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }
    }
}
