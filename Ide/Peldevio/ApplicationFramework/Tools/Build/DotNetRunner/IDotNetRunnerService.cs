using Peldevio.ApplicationFramework.Tools.Build.BuildManager.vNext;
using System.Threading.Tasks;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces.Build;

namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    /// <summary>
    /// A service that abstracts away management of the dotnet CLI APIs.
    /// </summary>
    public interface IDotNetRunnerService
    {
        /// <summary>
        /// A set of properties that can modify the build and publish.
        /// </summary>
        CLIConfig CLIConfig { get; }

        /// <summary>
        /// Runs a build on a target folder.
        /// </summary>
        /// <param name="buildArguments"></param>
        /// <param name="cancellationToken">The cancellation token used to abort the build process.</param>
        /// <returns>An awaitable task that when completed, provides an <see cref="ICompilerResultsContainer"/> containing build information.</returns>
        Task<ICompilerResultsContainer> BuildDotNetAsync(DotNetRunnerBuildPaths buildArguments, CancellationToken cancellationToken);

        /// <summary>
        /// Entrypoint for the publish command for DotNet
        /// </summary>
        /// <param name="publishArguments"></param>
        /// <param name="cancellationToken"></param>
        Task<ICompilerResultsContainer> PublishDotNetAsync(DotNetRunnerPublishPaths publishArguments, CancellationToken cancellationToken);

        /// <summary>
        /// Restores any solution packages and assets and then generates and copies them locally if any changes have
        /// occurred.
        /// </summary>
        /// <param name="packageRestoreDirectoryPath">Path for performing nuget restore</param>
        /// <param name="cancellationToken">Utilize this to abort the restore.</param>
        Task RestoreAndCreatePackagesLockFileAsync(string packageRestoreDirectoryPath, CancellationToken cancellationToken);

        /// <summary>
        /// Determines whether a Dotnet installation can be found on the host operating system.
        /// </summary>
        /// <returns>True if the installation exists, false otherwise.</returns>
        bool IsDotNetInstalled();

        /// <summary>
        /// Determines whether the correct .NET SDK is installed.
        /// </summary>
        /// <returns>The asynchronous task. </returns>
        Task<bool> IsCorrectNetSDKInstalledAsync();
        /// <summary>
        /// Marks the given project file so that the next build or publish restores its packages
        /// first instead of trusting the existing lock file.
        /// </summary>
        void SetRestoreIsNeeded(string projectFilePath);
    }
}
