/*
 * Finds dynamic text ID references on a single WPF element. FindReferences ignores any target that
 * is not a DependencyObject and never invokes the callback. For other targets it scans the
 * element's locally set properties for bindings whose converter is a TextIdConverter, and adds one
 * DynamicTextIDCrossReferenceItem per matching property to the container.
 */
using System;
using System.Windows;
using System.Windows.Data;

using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  internal class DynamicTextIdCrossReferenceFinder : Common.CrossReference.CrossReferenceFinder
  {
    public DynamicTextIdCrossReferenceFinder()
      : base(TextIdIdentifiers.CategoryName)
    {
    }

    public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature crossReferenceContainer, object target, Action<TTarget, string, TSource> callback)
    {
      var dependencyObject = target as DependencyObject;

      if (dependencyObject != null)
        FindDynamicTextIdReferencesInElement(dependencyObject, crossReferenceContainer);
    }

    private bool IsBindingToApplicationPropertyAndSourcePropertyIsString(Binding binding)
    {
      return binding.Converter is TextIdConverter;
    }

    private void FindDynamicTextIdReferencesInElement(DependencyObject element, ICrossReferenceContainerSignature crossReferenceContainer)
    {
      // Only locally set values are enumerated, so bindings applied through styles or templates
      // are not visited.
      var localDependencyPropertyEnumerator = element.GetLocalValueEnumerator();
      while (localDependencyPropertyEnumerator.MoveNext())
      {
        // GetBinding returns null when the property holds no plain Binding, including when it
        // holds a MultiBinding; the null-conditional check then treats it as no match.
        var binding = BindingOperations.GetBinding(element, localDependencyPropertyEnumerator.Current.Property);
        if (binding?.Converter is TextIdConverter && IsBindingToApplicationPropertyAndSourcePropertyIsString(binding))
        {
          // The full name and the property name are what the item later uses to find the target
          // again through the global reference service.
          var fullName = ElementHelper.GetFullName(element);
          crossReferenceContainer.AddReference(new DynamicTextIDCrossReferenceItem(fullName, localDependencyPropertyEnumerator.Current.Property.Name));
        }
      }
    }
  }
}
