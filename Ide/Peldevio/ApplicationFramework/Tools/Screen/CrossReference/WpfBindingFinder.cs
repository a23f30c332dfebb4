/*
 * Collects WPF data bindings from a sequence of elements, keeping only those a caller-supplied
 * predicate accepts. For each element, the bindings on its dependency properties are merged with
 * synthetic bindings built from its string intervals. Those synthetic bindings come only from
 * elements that implement ISupportStringIntervals and have non-null Intervals. Results are
 * produced lazily, so no element is inspected until the caller enumerates.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    internal class WpfBindingFinder : IFindWpfBindings
    {
        public IEnumerable<WpfBindingInfo> FindBindings(IEnumerable<FrameworkElement> elements, Func<Binding, bool> isRequiredBinding)
        {
            foreach (FrameworkElement element in elements)
            {
                var dependencyPropertyBindings = FindBindingsOfDependencyProperties(element);

                // Starts empty so elements without intervals contribute only their property
                // bindings to the union below.
                var enumBindings = Enumerable.Empty<WpfBindingInfo>();

                if (element is ISupportStringIntervals)
                {
                    if (((ISupportStringIntervals)element).Intervals != null)
                    {
                        enumBindings = FindBindingsOfISupportIntervalsElement((ISupportStringIntervals)element);
                    }                    
                }

                // Union drops entries equal under WpfBindingInfo's equality before the predicate
                // is applied. Property bindings come first, then interval bindings.
                foreach (WpfBindingInfo bindingInfo in dependencyPropertyBindings.Union(enumBindings))
                {
                    if (! isRequiredBinding(bindingInfo.Binding))
                        continue;

                    yield return bindingInfo;
                }
            }
        }

        private static IEnumerable<WpfBindingInfo> FindBindingsOfDependencyProperties(FrameworkElement element)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(element))
            {
                var dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(descriptor);

                // Skips properties that have no backing dependency property, and always skips any
                // property named "Value", whatever the element type.
                if ((dependencyPropertyDescriptor == null) || (dependencyPropertyDescriptor.Name == "Value"))
                    continue;

                // GetBinding yields null when the property carries no plain Binding, for example
                // when unset or bound through a MultiBinding, so such properties are not reported.
                Binding binding = BindingOperations.GetBinding(element, dependencyPropertyDescriptor.DependencyProperty);
                if (binding != null)
                    yield return new WpfBindingInfo(element, dependencyPropertyDescriptor.DependencyProperty, binding);
            }
        }

        private static IEnumerable<WpfBindingInfo> FindBindingsOfISupportIntervalsElement(ISupportStringIntervals element)
        {
            foreach (string interval in element.Intervals)
            {
                // Builds a new Binding that is never attached to the element, so each interval
                // entry can be reported like a property binding. For interval "Low" the path is
                // "[Low]", an indexer lookup on the element.
                // Such an entry has no dependency property (the binding is attached to none).
                Binding binding =  new Binding { Source = element, Path = new PropertyPath( string.Concat("[", interval, "]")) };
                yield return new WpfBindingInfo(element as DependencyObject, null, binding);
            }
        }
    }
}
