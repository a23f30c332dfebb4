using Peldevio.ApplicationFramework.Controls.Layout;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A factory to get a <see cref="ILayoutObjectAdapter"/> for a specific layout object.
    /// </summary>
    public interface ILayoutObjectAdapterFactory : ILayoutObjectAdapterFactoryCF
    {
        /// <summary>
        /// Returns the adapter that matches the given layout object.
        /// </summary>
        ILayoutObjectAdapter GetLayoutObjectAdapter(DependencyObject layoutObject);
    }
}
