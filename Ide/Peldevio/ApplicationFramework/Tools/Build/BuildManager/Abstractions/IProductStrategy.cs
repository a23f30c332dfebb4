namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;

    /// <summary>
    /// How one product turns the project into the runtime project and builds or publishes it.
    /// </summary>
    public interface IProductStrategy
    {
        event EventHandler<ProjectItemEventArgs> ProjectItemCompleted;

        IProductStrategy SetProjectName(string projectName);

        IProductStrategy WithCancellation();

        Task CreateProjectAsync(IProject project, IList<IProjectItem> projectItems);

        Task<CompilerResults> BuildAsync(IProject project);

        Task<CompilerResults> PublishAsync(IProject project, string publishPath);

        void ValidateProjectPreBuild();

        void ValidateProjectPostBuild();

        string GetExecutablePath();

        void Cleanup();
    }
}
