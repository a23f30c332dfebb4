using System;
using System.Windows;

using Peldevio.ApplicationFramework.Controls.Screen.Bindings;

namespace Peldevio.ApplicationFramework.Tools.Screen.Bindings
{
    /// <summary>
    /// Finds the type of the screen-local property a binding's path names.
    /// </summary>
    public interface ILocalPropertyTypeResolver
    {
        Type GetSourceType(LocalPropertyBindingSourceDescription description, DependencyObject target, string bindingExpressionPath);
    }
}
