using System.ComponentModel;
using System.Windows;

using Core.Api.Service;
using Core.Controls.Api.Bindings.DataSources;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Finds the binder of a designer element: the WPF property binder the registered property binder
    /// factory gives for it, reached by property name.
    /// </summary>
    public static class DesignTimePropertyBinderFactory
    {
        public static IDesignTimePropertyBinder GetPropertyBinder(object bindable)
        {
            var propertyBinder = ServiceContainerCF.GetService<IPropertyBinderFactory>().GetPropertyBinder(bindable) as IPropertyBinderWpf;
            return propertyBinder == null ? null : new DesignTimePropertyBinder(propertyBinder);
        }

        public static bool HasPropertyBinder(object bindable)
        {
            return GetPropertyBinder(bindable) != null;
        }

        private sealed class DesignTimePropertyBinder : IDesignTimePropertyBinder
        {
            private readonly IPropertyBinderWpf m_PropertyBinder;

            public DesignTimePropertyBinder(IPropertyBinderWpf propertyBinder)
            {
                m_PropertyBinder = propertyBinder;
            }

            public BindingSourceDescription GetBindingSourceDescription(object bindable, string propertyName)
            {
                var dependencyObject = bindable as DependencyObject;
                var descriptor = dependencyObject == null || propertyName == null ? null : DependencyPropertyDescriptor.FromName(propertyName, bindable.GetType(), bindable.GetType());
                if (descriptor == null)
                {
                    return null;
                }

                return m_PropertyBinder.GetBindingSourceDescription(dependencyObject, descriptor.DependencyProperty);
            }

            /// <summary>
            /// The WPF binder takes no converter parameter; the import passes none.
            /// </summary>
            public void Bind(BindingDescription bindingDescription, System.Windows.Data.IValueConverter converter, object converterParameter)
            {
                var target = bindingDescription.Target.Target;
                var descriptor = DependencyPropertyDescriptor.FromName(bindingDescription.Target.PropertyName, target.GetType(), target.GetType());
                m_PropertyBinder.BindToDataItem((DependencyObject)target, descriptor.DependencyProperty, bindingDescription.Source.Name, converter);
            }
        }
    }
}
