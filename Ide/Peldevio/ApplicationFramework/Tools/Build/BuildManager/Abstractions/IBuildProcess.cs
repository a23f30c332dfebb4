using System.Threading;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.Build;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// Interface for the build process steps
    /// </summary>
    internal interface IBuildProcess
    {
        /// <summary>
        /// Builds the runtime environment and outputs the results of the compilation for every configured target.
        /// </summary>
        /// <returns>The Compiler result container with build results</returns>
        Task<ICompilerResultsContainer> Build(string targetDirectory, CancellationToken cancellationToken);
    }
}
