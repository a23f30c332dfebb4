namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Build;
    using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;

    /// <summary>
    /// Writes the runtime project: its folders, its project file and the code of each project item.
    /// </summary>
    public interface IComposer : System.IDisposable
    {
        bool PrepareDirectories();

        string PrepareProject(string compilerParams, WarningsBehavior warnings, NuGetPackageSources packageSources, IReadOnlyCollection<IPackageReference> packageReferences);

        void GenerateAndAddToProject(IProjectItem file);

        void AddAdditionalFiles();

        void AddFilesAsGroup(Action addAction);

        string GetCsprojPath();

        Task FinalizeAsync(string outputBuildPath);
    }
}
