/*
 * Makes copies of WPF framework elements in one of two ways. ShallowClone creates a new instance
 * of the source's runtime type and copies its writable properties through TypeDescriptor. When the
 * type carries CloneWithBindingsAttribute, it leaves dependency properties to CopyBindings, which
 * rebinds or copies each local value and the data context. XamlClone instead round-trips the
 * element through XamlWriter and XamlReader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Photographing
{
  public static class CloningHelper
  {
    /// <summary>
    /// Local values of these properties are never carried over by CopyBindings, so names,
    /// templates, input-state flags and IsItemsHost stay at the target's own values.
    /// </summary>
    static readonly HashSet<DependencyProperty> NonClonableProperties = new HashSet<DependencyProperty>
                                                                          {
                                                                            FrameworkElement.NameProperty,
                                                                            Control.TemplateProperty,
                                                                            UIElement.IsFocusedProperty,
                                                                            UIElement.IsKeyboardFocusWithinProperty,
                                                                            UIElement.IsMouseOverProperty,
                                                                            Panel.IsItemsHostProperty
                                                                          }; 

    public static T ShallowClone<T>(T source)
      where T : FrameworkElement
    {
      if (source == null)
      {
        return null;
      }

      // Needs a public parameterless constructor on the runtime type, which may be a subclass of
      // T.
      var target = (T)Activator.CreateInstance(source.GetType());

      bool cloneWithBindings = source.GetType().IsDefined(typeof(CloneWithBindingsAttribute), false);

      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(source))
      {
        if (property.IsReadOnly)
        {
          continue;
        }

        if (property.Name == "Bindings")
        {
          continue;
        }

        // With bindings enabled, dependency-property-backed descriptors are skipped here because
        // CopyBindings copies them afterwards, keeping bindings instead of their current values.
        if (cloneWithBindings && DependencyPropertyDescriptor.FromProperty(property) != null)
        {
          continue;
        }

        try
        {
          // Properties that report they cannot be reset are skipped, except the two named ones,
          // which are always attempted.
          if (!property.CanResetValue(source) && property.Name != "InputScope" && property.Name != "InputMethod.PreferredImeConversionMode")
          {
            continue;
          }

          // Any exception from reading or writing a property is swallowed, so that property keeps
          // the target's default and copying goes on with the next one.
          object value = property.GetValue(source);
          property.SetValue(target, value);
        }
        catch
        {
        }
      }

      if (cloneWithBindings)
      {
        CopyBindings(source, target);
      }

      return target;
    }

    public static T XamlClone<T>(T source)
      where T : FrameworkElement
    {
      if (source == null)
      {
        return default(T);
      }
      // The result is null both for a null source and when the reloaded root is not a T.
      using (var stringReader = new StringReader(XamlWriter.Save(source)))
      using (XmlReader xmlReader = XmlReader.Create(stringReader))
        return XamlReader.Load(xmlReader) as T;
    }

    static void CopyBindings(FrameworkElement source, FrameworkElement target)
    {
      if (source == null || target == null)
      {
        return;
      }

      // A locally set data context is copied as is; otherwise the source's effective, possibly
      // inherited, value is set locally so the detached target sees the same data.
      object dataContext = source.ReadLocalValue(FrameworkElement.DataContextProperty);
      if (dataContext == DependencyProperty.UnsetValue)
        target.DataContext = source.DataContext;
      else
        target.DataContext = dataContext;

      var localValueEnumerator = source.GetLocalValueEnumerator();
      while (localValueEnumerator.MoveNext())
      {
        LocalValueEntry localValue = localValueEnumerator.Current;
        var dependencyProperty = localValue.Property;

        if (dependencyProperty.ReadOnly || NonClonableProperties.Contains(dependencyProperty))
        {
          continue;
        }

        try
        {
          // The same BindingBase object is applied to the target, so both elements get their own
          // binding expression over one shared binding description.
          var binding = BindingOperations.GetBindingBase(source, dependencyProperty);

          if (binding != null)
          {
            BindingOperations.SetBinding(target, dependencyProperty, binding);
            continue;
          }

          var value = localValue.Value;
          //only assign value without bindings when local value is not binding and is not a UI element 
          if (value is BindingExpressionBase || value is UIElement)
          {
            // Elements are skipped because one UIElement instance cannot be a child of two
            // parents.
            continue;
          }

          var freezable = value as Freezable;
          if (freezable != null && freezable.CanFreeze)
          {
            try
            {
              // Freezables are cloned so the two elements do not share one mutable instance; if
              // cloning throws, the original object is set on the target.
              value = freezable.Clone();
            }
            catch { }
          }
          target.SetValue(dependencyProperty, value);
        }
        catch
        {
        }
      }
    }
  }
}
