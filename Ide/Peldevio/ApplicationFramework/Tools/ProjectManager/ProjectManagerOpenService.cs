namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Service for opening IX project.
    /// </summary>
    internal class ProjectManagerOpenService : IProjectManagerOpenService
    {
        /// <summary>
        /// Requests to open an IX project.
        /// </summary>
        /// <param name="projectPath">Path to the project.</param>
        /// <param name="projectOpen">The function to call if folder is an IX project.</param>
        /// <returns>True if operation is completed successfully; false otherwise.</returns>
        public bool OpenProject(string projectPath, Func<string, bool> projectOpen)
        {
            // The path is passed on unchanged; checking that it is a project and opening it are
            // left to the supplied delegate, whose result is returned.
            return projectOpen(projectPath);
        }
    }
}
