using Core.Api.Platform;
using Core.Api.ProjectOutput;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Interface that exposes methods from the AdditionalStorage, that could be useful during the build process.
    /// </summary>
    public interface IAdditionalStorageExtended : IAdditionalStorage
    {
        /// <summary>
        /// Extracts build information from all the files included in the AdditionalStorage.
        /// </summary>
        /// <param name="sourcePath">The source path where the file is located.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="buildTarget">The BuildTarget used while extracting the files.</param>
        /// <returns>An array of <see cref="BuildFileInfo"/> which are directly linked to the files driving the HMI project.</returns>
        BuildFileInfo[] GetBuildFileInfos(string sourcePath, string fileName, TargetPlatform buildTarget);
    }
}
