using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Opens a project file: the open logic is given the project path and says whether the
    /// project was opened.
    /// </summary>
    public interface IProjectManagerOpenService
    {
        bool OpenProject(string projectPath, Func<string, bool> projectOpen);
    }
}
