namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    /// <summary>
    /// Interface for the project screen view button item.
    /// </summary>
    public interface IProjectScreenViewButtonItem : IProjectViewButtonItem
    {
        /// <summary>
        /// Gets the group.
        /// </summary>
        /// <value>
        /// The group.
        /// </value>
        string Group { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is startup screen.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is startup screen; otherwise, <c>false</c>.
        /// </value>
        bool IsStartupScreen { get; set; }

        /// <summary>
        /// Gets the value indicating if the screen view is enabled
        /// </summary>
        bool IsEnabled { get;  }
    }
}
