/*
 * Layout, adorner, render and disposal helpers for WPF elements. The layout helper forces a pass
 * only when measure or arrange is invalid and the element is initialized. Refresh pumps the
 * dispatcher up to render priority. The two disposal walkers recurse depth-first through the
 * logical or visual tree, handing each descendant to DisposeDisposable after its own descendants.
 * Leaves go first, and the starting element itself is never passed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Core.Api;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools;
using System.Collections.Generic;
using System.Windows;
using Core.Controls.Api;

namespace System.Windows
{
    public static class UIElementExtensions
    {
        public static void UpdateLayoutIfNeeded(this UIElement element)
        {
            if (element.IsLayoutValid())
            {
                return;
            }

            if (element is FrameworkElement fe && !fe.IsInitialized)
            {
                return;
            }

            element.UpdateLayout();
        }

        public static bool IsLayoutValid(this UIElement element)
        {
            if (!element.IsMeasureValid)
            {
                return false;
            }

            return element.IsArrangeValid;
        }

        public static void UpdateAdorners(this UIElement element)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(element);
            if (adornerLayer is null)
            {
                return;
            }

            // GetAdorners returns null when the element has no adorners, so the layer update is
            // skipped.
            if (adornerLayer.GetAdorners(element) is null)
            {
                return;
            }

            adornerLayer.Update(element);
        }

        public static void Refresh(this UIElement element)
        {
            var dispatcher = element.Dispatcher;
            // Invoking an empty action synchronously at Render priority returns only after queued
            // dispatcher work of higher priority, such as pending layout, has run. The caller
            // blocks meanwhile.
            dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() => { }));
        }



        /// <remarks>
        ///     The way the logical children are enumerated here is the same as in the method that was proposed for prevention of memory leaks in the related document:
        ///     http://www.codeproject.com/KB/WPF/WPFMemoryLeaks.aspx
        /// </remarks>
        public static void DisposeLogicalDescendants(this UIElement element)
        {
            if (element is null)
            {
                return;
            }

            // Children are copied into a list before recursing, so the logical tree can change
            // during disposal without breaking enumeration. Logical children that are not
            // UIElements, such as strings, are ignored.
            List<UIElement> children = LogicalTreeHelper.GetChildren(element).OfType<UIElement>().ToList();

            foreach (UIElement child in children)
            {
                child.DisposeLogicalDescendants();
                child.DisposeDisposable();
            }
        }

        public static void DisposeVisualDescendants(this UIElement element)
        {
            // Runs from the last child index down. A visual that is not a UIElement is skipped
            // together with its whole subtree.
            for (int i = VisualTreeHelper.GetChildrenCount(element) - 1; i >= 0; --i)
            {
                var child = VisualTreeHelper.GetChild(element, i) as UIElement;
                if (child is null)
                {
                    continue;
                }

                child.DisposeVisualDescendants();
                child.DisposeDisposable();
            }
        }
    }
}
