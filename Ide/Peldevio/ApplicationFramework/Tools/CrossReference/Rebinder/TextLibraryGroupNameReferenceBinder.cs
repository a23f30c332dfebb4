/*
 * Points a target at a renamed text library group. Dynamic string items get the new group name
 * directly. Other WPF elements are updated through the converter of the binding on the referenced
 * property.
 */
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

using System.Windows;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Common.Dynamics;
using JetBrains.Annotations;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Rebinder
{
    [UsedImplicitly]
    public class TextLibraryGroupNameReferenceBinder : ICrossReferenceRebinder
    {
        #region Implemented Interfaces
        public bool CanRebind(ICrossReferenceItem crossReferenceItem, string categoryName)
        {
            return crossReferenceItem is ITextLibraryCrossReferenceItem;
        }

        public bool Rebind(object target, ICrossReferenceItem crossReference, string newName, string oldName)
        {
            // This check runs first, so an element that is both a dynamic string item and a
            // FrameworkElement never takes the binding path.
            IDynamicStringItem dynamicStringItem = target as IDynamicStringItem;
            if (dynamicStringItem != null)
            {
                dynamicStringItem.TextLibraryGroupName = newName;
                return true;
            }

            FrameworkElement targetElement = target as FrameworkElement;
            if (targetElement == null)
            {
                return false;
            }

            DependencyProperty dependencyProperty = targetElement.GetDependencyProperty(crossReference.TargetPropertyName);
            BindingExpression bindingExpression = BindingOperations.GetBindingExpression(targetElement, dependencyProperty);
            // Without a binding on that dependency property there is nothing to rename, so the
            // call fails.
            if (bindingExpression == null)
            {
                return false;
            }

            // The group name lives on the binding's converter. Setting it changes that converter
            // instance in place; no new binding is created.
            MessageLibraryDynamicsConverter converter = bindingExpression.ParentBinding.Converter as MessageLibraryDynamicsConverter;
            if (converter == null)
            {
                return false;
            }

            converter.MessageLibraryGroupName = newName;
            return true;
        }
        #endregion
    }
}
