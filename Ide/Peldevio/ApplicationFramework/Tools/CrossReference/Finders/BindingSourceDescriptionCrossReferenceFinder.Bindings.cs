using System;
using System.ComponentModel;
using System.Windows;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public abstract partial class BindingSourceDescriptionCrossReferenceFinder<T>
    {
        /// <summary>
        /// The dependency object's counterpart of FindBindingsInComponents: each bound dependency
        /// property whose bound item has a name is stored, or handed to the action when one is given.
        /// </summary>
        private void FindValueConnectionsInBindings<T0, T1>(ICrossReferenceContainerSignature storageContainer, DependencyObject dependencyObject, Action<T0, string, T1> actionToPerform)
        {
            if (!(this.propertyBinderFactory.Value.GetPropertyBinder(dependencyObject) is IPropertyBinderWpf propertyBinder))
            {
                return;
            }

            foreach (DependencyPropertyDescriptor descriptor in propertyBinder.GetBindings(dependencyObject).Keys)
            {
                DependencyProperty dependencyProperty = descriptor.DependencyProperty;
                string boundDataItemName = this.GetBoundItemFullName(dependencyObject, dependencyProperty, propertyBinder);

                if (string.IsNullOrEmpty(boundDataItemName))
                {
                    continue;
                }

                if (actionToPerform == null)
                {
                    this.AddCrossReferenceItem(storageContainer, dependencyObject, dependencyProperty.Name, boundDataItemName);
                }
                else
                {
                    T1 typeValue = (T1)propertyBinder.GetBinding(dependencyObject, dependencyProperty);
                    actionToPerform((T0)(object)dependencyObject, dependencyProperty.Name, typeValue);
                }
            }
        }
    }
}
