using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The .NET runtime a project depends on; a new project is given it.
    /// </summary>
    internal sealed class Dotnet
    {
        public Dotnet(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; }
    }
}
