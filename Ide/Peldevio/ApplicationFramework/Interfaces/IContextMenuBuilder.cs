using System.ComponentModel;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Builds a context menu for user interaction.
    /// </summary>
    public interface IContextMenuBuilder
    {
        /// <summary>
        /// Adds menu commands to the popup menu.
        /// </summary> 
        void AddMenuCommand(IMenuCommand menuCommand);

        /// <summary>
        /// Creates a new menu command with the default settings.
        /// </summary>
        IMenuCommand CreateNewMenuCommand();

        /// <summary>
        /// Shows the context menu.
        /// </summary>
        void Show(Component contextMenuOwner, int x, int y);
    }
}
