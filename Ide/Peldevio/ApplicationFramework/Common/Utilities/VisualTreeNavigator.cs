using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Walks the visual tree below an element.
    /// </summary>
    public static class VisualTreeNavigator
    {
        /// <summary>
        /// Returns the visual children of <paramref name="root"/> (not the root itself) that are of
        /// <paramref name="type"/>; with <paramref name="recursive"/> the whole subtree is searched.
        /// </summary>
        public static IEnumerable<DependencyObject> FindElementsOfType(DependencyObject root, Type type, bool recursive)
        {
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(root, i);
                if (type.IsInstanceOfType(child))
                    yield return child;

                if (!recursive)
                    continue;

                foreach (var descendant in FindElementsOfType(child, type, true))
                    yield return descendant;
            }
        }
    }
}
