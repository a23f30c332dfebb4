using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using Core.Api.Service;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Binds a property of an element to a tag (Source) through a converter made from ConverterType, which maps
    /// the tag value to the property value (e.g. through its interval mapper).
    /// </summary>
    public abstract class DynamicsBinder : IDynamicsBinder
    {
        protected DynamicsBinder()
        {
        }

        protected DynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            FrameworkElement = frameworkElement;
            DependencyProperty = dependencyProperty;
            Converter = (IValueConverter)Activator.CreateInstance(ConverterType);
        }

        public FrameworkElement FrameworkElement { get; private set; }

        public DependencyProperty DependencyProperty { get; private set; }

        public IValueConverter Converter { get; set; }

        public BindingSourceDescription Source { get; set; }

        protected abstract Type ConverterType { get; }

        /// <summary>
        /// The property value while no tag is bound.
        /// </summary>
        protected virtual object DefaultValue { get { return DependencyProperty.GetMetadata(FrameworkElement).DefaultValue; } }

        public virtual T Clone<T>(FrameworkElement target) where T : class
        {
            var clone = (DynamicsBinder)Activator.CreateInstance(GetType(), target, DependencyProperty);
            var cloneable = Converter as ICloneable;
            clone.Converter = cloneable != null ? (IValueConverter)cloneable.Clone() : Converter;
            clone.Source = Source;
            return clone as T;
        }

        /// <summary>
        /// Binds the property to Source through Converter; without a source the binding is cleared and the
        /// property gets DefaultValue.
        /// </summary>
        public void Apply()
        {
            var binder = ServiceContainerCF.GetServiceSafe<IPropertyBinderFactory>()?.GetPropertyBinder(FrameworkElement) as IPropertyBinderWpf;
            if (Source == null || binder == null)
            {
                BindingOperations.ClearBinding(FrameworkElement, DependencyProperty);
                FrameworkElement.SetValue(DependencyProperty, DefaultValue);
                return;
            }

            binder.BindToDataItem(FrameworkElement, DependencyProperty, Source.Name, Converter);
        }

        public bool HasDynamics { get { return BindingOperations.IsDataBound(FrameworkElement, DependencyProperty); } }

        /// <summary>
        /// Removes the tag binding. Without clearValue the value shown at that moment stays as the
        /// property's own value.
        /// </summary>
        public void Clear(bool clearValue)
        {
            var value = FrameworkElement.GetValue(DependencyProperty);
            BindingOperations.ClearBinding(FrameworkElement, DependencyProperty);
            if (clearValue)
            {
                FrameworkElement.ClearValue(DependencyProperty);
            }
            else
            {
                FrameworkElement.SetValue(DependencyProperty, value);
            }
        }

        public static void Apply<T>(IEnumerable<T> binders) where T : DynamicsBinder
        {
            foreach (var binder in binders)
            {
                binder.Apply();
            }
        }
    }
}
