namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    ///     Settings for the project explorer
    /// </summary>
    public class ProjectExplorerSettings
    {
        /// <summary>
        ///     Zoom level
        /// </summary>
        public int ZoomLevel { get; set; }

        /// <summary>
        ///     Default constructor
        /// </summary>
        public ProjectExplorerSettings()
        {
            // Default used until stored settings overwrite it.
            ZoomLevel = 5;
        }
    }
}
