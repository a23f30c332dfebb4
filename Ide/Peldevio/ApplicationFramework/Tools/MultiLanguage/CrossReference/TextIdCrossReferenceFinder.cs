/*
 * Finds static text ID references on a WPF element by scanning its locally set properties. A plain
 * Binding whose Source is an ITextIDDesignerResourceItem yields one TextIDCrossReferenceItem for
 * the bound property. Each such child Binding inside a MultiBinding yields an item named after the
 * resource item's own PropertyName. Targets that are not DependencyObjects are ignored, and the
 * callback is never invoked.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Interfaces = Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  internal class TextIdCrossReferenceFinder : CrossReferenceFinder
  {
    public TextIdCrossReferenceFinder()
      : base(TextIdIdentifiers.CategoryName)
    {
    }

    public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature crossReferenceContainer, object target, Action<TTarget, string, TSource> callback)
    {
      var dependencyObject = target as DependencyObject;

      if (dependencyObject != null)
        FindTextIDReferencesInElement(dependencyObject, crossReferenceContainer);
    }

    private bool IsBindingToApplicationPropertyAndSourcePropertyIsString(Binding binding)
    {
      return binding.Source is Interfaces.ITextIDDesignerResourceItem;
    }

    private void FindTextIDReferencesInElement(DependencyObject element, ICrossReferenceContainerSignature crossReferenceContainer)
    {
      var localDependencyPropertyEnumerator = element.GetLocalValueEnumerator();
      while (localDependencyPropertyEnumerator.MoveNext())
      {
        var binding = BindingOperations.GetBinding(element, localDependencyPropertyEnumerator.Current.Property);
        // The full name is computed for every local property, whether it matches or not, and is
        // shared by the single-binding and multi-binding branches.
        var fullName = ElementHelper.GetFullName(element);

        if (binding?.Source is Interfaces.ITextIDDesignerResourceItem && IsBindingToApplicationPropertyAndSourcePropertyIsString(binding))
        {
          crossReferenceContainer.AddReference(new TextIDCrossReferenceItem(fullName, localDependencyPropertyEnumerator.Current.Property.Name));
        }

        // A property holds either a Binding or a MultiBinding, so GetBinding and GetMultiBinding
        // cannot both return a value, and at most one branch adds items for a given property.
        var multiBinding = BindingOperations.GetMultiBinding(element, localDependencyPropertyEnumerator.Current.Property);
        if (multiBinding != null && multiBinding.Bindings.Count > 0)
        {
          foreach (var multiBindingChildBinding in multiBinding.Bindings)
          {
            // Children that are not plain Binding instances, such as nested MultiBindings, become
            // null here and are skipped by the pattern test below.
            var childBinding = multiBindingChildBinding as Binding;
            if (!(childBinding?.Source is Interfaces.ITextIDDesignerResourceItem textIdDesignerResourceItem) || !IsBindingToApplicationPropertyAndSourcePropertyIsString(childBinding))
              continue;
            // The item records the resource item's PropertyName rather than the element's
            // property, so a MultiBinding with two text ID children adds two items.
            crossReferenceContainer.AddReference(new TextIDCrossReferenceItem(fullName, textIdDesignerResourceItem.PropertyName));
          }
        }
      }
    }
  }
}
