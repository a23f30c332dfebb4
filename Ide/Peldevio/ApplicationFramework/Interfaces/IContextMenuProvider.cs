using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Used to populate a context menu based on the current editing context.
    /// </summary>
    public interface IContextMenuProvider
    {
        /// <summary>
        /// Builds the context menu for the provided context object(s).
        /// </summary>
        /// <param name="objects">The provided context object(s).</param>
        /// <returns>The context menu.</returns>
        ContextMenu BuildContextMenu(object[] objects);
    }
}
