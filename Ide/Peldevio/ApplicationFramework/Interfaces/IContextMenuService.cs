using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a service for displaying a context menu.
    /// </summary>
    public interface IContextMenuService
    {
        #region Methods

        /// <summary>
        /// Shows the context menu at the provided location if one has been registered for the specified context.
        /// </summary>
        /// <param name="contextMenuOwner">Defines the owner of the display. The owner must implement IServiceContainer for ContextMenu constructors which elect to use services to search for other services. </param>
        /// <param name="x">The screen x-coordinate in Pixels.</param>
        /// <param name="y">The screen y-coordinate in Pixels.</param>
        /// <param name="contextObjects">the context from which the context menu should be constructed.</param>
        void ShowContextMenu(Component contextMenuOwner, int x, int y, params object[] contextObjects);

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the context menu is showing.
        /// </summary>
        event ContextMenuShowingEventHandler ContextMenuShowing;
        #endregion
    }
}
