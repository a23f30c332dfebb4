using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    /// <summary>
    /// Interface for the project view items.
    /// </summary>
    public interface IProjectViewItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the underlying project item.
        /// </summary>
        /// <value>
        /// The underlying project item.
        /// </value>
        IProjectTreeItem UnderlyingProjectTreeItem { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>
        /// The text.
        /// </value>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets the contextual commands.
        /// </summary>
        /// <value>
        /// The contextual commands.
        /// </value>
        ObservableCollection<IMenuCommand> ContextualCommands { get; set; }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        ICommand Command { get; }
    }
}
