/*
 * Finds the type of a local property. It walks up from the binding target to its enclosing screen
 * window, then uses reflection to look for a public field named after the binding path plus
 * "Property" that holds a DependencyProperty. The registered property type is returned, and any
 * missing step gives null.
 */
using System;
using System.Reflection;
using System.Windows;

using log4net;

using Peldevio.ApplicationFramework.Controls.Screen.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen.Bindings
{
    class TraversingLocalPropertyTypeResolver : ILocalPropertyTypeResolver
    {
        private const string PROPERTY_FIELD_NAME = "Property";

        public Type GetSourceType(LocalPropertyBindingSourceDescription description, DependencyObject target, string bindingExpressionPath)
        {
            // A target outside any screen window cannot resolve a local property.
            var screenWindow = target.FindAncestor<Interfaces.IScreenWindow>();

            if (screenWindow == null)
            {
                return null;
            }

            FieldInfo screenLocalPropertyFieldInfo;
            // For example, a binding path "Speed" looks up a field named "SpeedProperty" on the
            // window's runtime type.
            screenLocalPropertyFieldInfo = screenWindow.GetType().GetField(bindingExpressionPath + PROPERTY_FIELD_NAME);
            if (screenLocalPropertyFieldInfo == null)
            {
                return null;
            }

            // A field whose value is not a DependencyProperty also gives null.
            var screenLocalProperty = screenLocalPropertyFieldInfo.GetValue(target) as DependencyProperty;
            if (screenLocalProperty != null)
            {
                return screenLocalProperty.PropertyType;
            }

            return null;
        }
    }
}
