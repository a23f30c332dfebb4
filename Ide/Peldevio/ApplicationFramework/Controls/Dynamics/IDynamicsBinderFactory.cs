using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Gives the dynamic of a given kind on one property of one element.
    /// </summary>
    public interface IDynamicsBinderFactory
    {
        T GetDynamicsBinder<T>(FrameworkElement frameworkElement, DependencyProperty dependencyProperty) where T : DynamicsBinder;
    }
}
