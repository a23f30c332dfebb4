/*
 * Extends the property binder with WPF operations on dependency objects. It lists an object's
 * bindings keyed by DependencyPropertyDescriptor, fetches the binding for one property, names the
 * data item behind a binding, binds a property to a source string through a converter, refreshes
 * bindings for one or many objects, and describes a binding's source.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Core.Controls.Api.Bindings.DataSources;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IPropertyBinderWpf : IPropertyBinder
    {
        #region methods
        Dictionary<DependencyPropertyDescriptor,BindingExpression> GetBindings(DependencyObject dependencyObject);
        object GetBinding(object bindable, DependencyProperty dependencyProperty);
        string GetBoundDataItemName(Binding binding);
        string GetBoundDataItemName(DependencyObject dependencyObject, DependencyProperty dependencyProperty);

        void BindToDataItem(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string source, IValueConverter converter);
        void UpdateBindings(IEnumerable<DependencyObject> dependencyObjects);
        void UpdateBindings(DependencyObject dependencyObject);

        BindingSourceDescription GetBindingSourceDescription(DependencyObject dependencyObject, DependencyProperty dependencyProperty);
        BindingSourceDescription GetBindingSourceDescription(Binding binding);
        #endregion
    }
}
