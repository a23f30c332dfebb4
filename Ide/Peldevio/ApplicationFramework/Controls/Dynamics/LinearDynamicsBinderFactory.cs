using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Gives the linear dynamic of one property of one element.
    /// </summary>
    public static class LinearDynamicsBinderFactory
    {
        public static IDynamicsBinder GetDynamicsBinder(FrameworkElement frameworkElement, DependencyProperty dependencyProperty)
        {
            return new LinearDynamicsBinder(frameworkElement, dependencyProperty);
        }
    }
}
