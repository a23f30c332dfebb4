using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Creates the binder of the asked kind for the element and property, as the binders' clones are made.
    /// </summary>
    public class DynamicsBinderFactory : IDynamicsBinderFactory
    {
        public T GetDynamicsBinder<T>(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) where T : DynamicsBinder
        {
            return (T)Activator.CreateInstance(typeof(T), frameworkElement, dependencyProperty);
        }
    }
}
