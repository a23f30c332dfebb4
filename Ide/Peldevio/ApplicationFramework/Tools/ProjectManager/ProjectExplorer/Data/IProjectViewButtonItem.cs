namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data
{
    /// <summary>
    /// Interface for the view button items.
    /// </summary>
    public interface IProjectViewButtonItem : IProjectViewItem
    {
        /// <summary>
        /// Updates the image.
        /// </summary>
        void UpdateImage();
    }
}
