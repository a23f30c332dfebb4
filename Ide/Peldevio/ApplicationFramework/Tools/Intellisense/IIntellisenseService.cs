using System.Threading;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Intellisense
{
    /// <summary>
    /// This service provides support for generation of IntelliSense.
    /// </summary>
    public interface IIntellisenseService
    {
        /// <summary>
        ///  Ensures that IntelliSense is generated for the hosting project.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token for asynchronous call.</param>
        /// <param name="projectFilePath">Path to the hosting  project file.</param>
        /// <param name="targetDirectory">Directory where the host project is built.</param>
        /// <returns>Awaitable task.</returns>
        Task EnsureIntellisence(CancellationToken cancellationToken, string projectFilePath, string targetDirectory);
    }
}
