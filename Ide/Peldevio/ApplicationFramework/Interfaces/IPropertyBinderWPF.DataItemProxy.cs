using Peldevio.ApplicationFramework.Attributes;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides an extension to <see cref="IPropertyBinder"/> which gives WPF specific methods.
    /// </summary>
    public interface IPropertyBinderWPF : IPropertyBinder
    {
        /// <summary>
        /// Gets the bindings of the given dependency object.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <returns></returns>
        Dictionary<DependencyPropertyDescriptor, BindingExpression> GetBindings(DependencyObject dependencyObject);

        /// <summary>
        /// Gets the WPF <see cref="Binding" /> for the given Property.
        /// </summary>
        /// <param name="bindableObject">The bindable object.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <returns></returns>
        object GetBinding(object bindableObject, DependencyProperty dependencyProperty);

        /// <summary>
        /// Extracts the data item name from the given binding path.
        /// </summary>
        /// <param name="binding">The <see cref="Binding"/>.</param>
        /// <returns></returns>
        string GetDataItemName(Binding binding);

        /// <summary>
        /// Gets the source <see cref="IDataItem"/> to which the dependency property of the specified dependency object is bound.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <returns></returns>
        string GetBoundDataItem(DependencyObject dependencyObject, DependencyProperty dependencyProperty);

        /// <summary>
        /// Gets the source <see cref="IDataItemProxy"/> to which the dependency property of the specified dependency object is bound.
        /// </summary>
        /// <param name="binding">The <see cref="Binding"/>.</param>
        /// <returns></returns>
        IDataItemProxy GetDataItemProxy(Binding binding);

        /// <summary>
        /// Like the Binding overload, but looks up the binding from an object and property first.
        /// </summary>
        IDataItemProxy GetDataItemProxy(DependencyObject dependencyObject, DependencyProperty dependencyProperty);
        
        /// <summary>
        /// Binds the data item to the given dependency property and sets the IValueConverter. 
        /// Also attempts to define the proper values for the ITypeConverter and IValueConverter
        /// if none is given.
        /// </summary>
        /// <param name="dependencyObject">The dependency object.</param>
        /// <param name="dependencyProperty">The dependency property.</param>
        /// <param name="propertyName">Properyname of the specified dependency property.</param>
        /// <param name="source">The source.</param>
        /// <param name="converter">The converter.</param>
        /// <returns>An instance of a WPF <see cref="BindingExpression"/>.</returns>
        object BindDataItem(DependencyObject dependencyObject, DependencyProperty dependencyProperty, string source, IValueConverter converter);

        /// <summary>
        /// Updates the bindings of every given object, one by one.
        /// </summary>
        void UpdateBindings(IEnumerable<DependencyObject> dependencyObjects);

        /// <summary>
        /// Updates the bindings on a single object.
        /// </summary>
        void UpdateBindings(DependencyObject dependencyObject);

        /// <summary>
        /// Takes object types so callers need no WPF types. The converter is expected to be an
        /// IValueConverter.
        /// </summary>
        object RebindDataItem(object bindableObject, string propertyName, string source, object converter);

        /// <summary>
        /// Returns the converter that handles variant values for the bound property.
        /// </summary>
        object GetVariantValueConverter(DependencyObject element, DependencyProperty dependencyProperty);
    }
}
