/*
 * Looks up data behind WPF bindings for an IPropertyBinderWpf. GetMultiLanguageBinding returns a
 * property's Binding only when its source is a designer resource item. The two proxy methods take
 * the binding expression from the binder and require its data item to be an
 * IDataItemProxyProvider. They then ask the binder for the bound data item name and fetch the
 * proxy by that name, either through the indexer or through GetNonRefreshedProxy.
 */
using System.Windows;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Interfaces
{

    public static class PropertyBinderWpfExtensions
    {
        public static Binding GetMultiLanguageBinding(this IPropertyBinderWpf target, object bindable, DependencyProperty dependencyProperty)
        {
            // A non-dependency object or a missing property gives null, as does a binding whose
            // source is not a designer resource item.
            if (!(bindable is DependencyObject dependencyObject) || dependencyProperty == null)
            {
                return null;
            }

            Binding binding = BindingOperations.GetBinding(dependencyObject, dependencyProperty);

            if (binding == null)
            {
                return null;
            }

            if (binding.IsMultiLanguageBinding())
            {
                return binding;
            }

            return null;
        }

        public static IDataItemProxy GetDataItemProxy(this IPropertyBinderWpf target, DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            // The direct cast needs GetBinding to return a BindingExpression or null; any other
            // expression type throws InvalidCastException.
            var bindingExpression = (BindingExpression)target.GetBinding(dependencyObject, dependencyProperty);

            if (bindingExpression == null)
            {
                return null;
            }

            if (!(bindingExpression.DataItem is IDataItemProxyProvider itemProxyProvider))
            {
                return null;
            }

            var dataItemName = target.GetBoundDataItemName(bindingExpression.ParentBinding);
            return itemProxyProvider[dataItemName];
        }

        public static IDataItemProxy GetNonRefreshedDataItemProxy(this IPropertyBinderWpf target, DependencyObject dependencyObject, DependencyProperty dependencyProperty)
        {
            var bindingExpression = (BindingExpression)target.GetBinding(dependencyObject, dependencyProperty);

            if (bindingExpression == null)
            {
                return null;
            }

            if (!(bindingExpression.DataItem is IDataItemProxyProvider itemProxyProvider))
            {
                return null;
            }

            var dataItemName = target.GetBoundDataItemName(bindingExpression.ParentBinding);
            return itemProxyProvider.GetNonRefreshedProxy(dataItemName);
        }
    }
}
