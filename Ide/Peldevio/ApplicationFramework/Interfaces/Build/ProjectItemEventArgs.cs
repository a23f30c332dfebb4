using System;

namespace Peldevio.ApplicationFramework.Interfaces.Build
{
    /// <summary>
    /// Names the project item whose build step completed.
    /// </summary>
    public class ProjectItemEventArgs : EventArgs
    {
        public ProjectItemEventArgs(IProjectItem projectItem)
        {
            ProjectItem = projectItem;
        }

        public IProjectItem ProjectItem { get; }
    }
}
