namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// User settings of the dialog that unpacks a compressed project, persisted between sessions.
    /// </summary>
    public class ExpandCompressedProjectSettings
    {
        /// <summary>
        /// The folder the last compressed project was unpacked into.
        /// </summary>
        public string DestinationFolderPath { get; set; }
    }
}
