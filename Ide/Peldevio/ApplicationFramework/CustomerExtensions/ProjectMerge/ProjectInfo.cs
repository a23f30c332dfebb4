
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    /// <summary>
    /// Container for various data related to a project.
    /// </summary>
    public class ProjectInfo
    {

        #region Fields



        #endregion

        #region Properties

        /// <summary>
        /// Folder holding the project; the merge expects exactly one project file directly inside
        /// it.
        /// </summary>
        public string ProjectFolderPath { get; set; }
        #endregion
    }
}
