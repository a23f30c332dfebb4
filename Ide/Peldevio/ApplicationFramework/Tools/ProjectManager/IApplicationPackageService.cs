using System.IO.Compression;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Packs a published project into an installable package, and adds the project source to the
    /// publish folder when the project includes it.
    /// </summary>
    public interface IApplicationPackageService
    {
        /// <summary>
        /// Returns null on success, else the message for the user.
        /// </summary>
        Task<string> CreatePackageAsync(string projectPath, string publishFolderPath, string packageName, string resultsDirectory, ISystemRequirements systemRequirements, CompressionLevel compressionLevel);

        void IncludeSourceCodeAndCompressFile(string publishFolderPath);
    }
}
