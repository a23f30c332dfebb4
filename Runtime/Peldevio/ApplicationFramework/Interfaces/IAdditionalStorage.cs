using System.Linq;
using Peldevio.ApplicationFramework.Attributes;
using InterfacesCF;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface between RTS and the half-round projects to perform operations that require storage (e.g. log data logger). 
    /// </summary>
    public interface IAdditionalStorage
    {
        /// <summary>
        /// Load files from a directory.
        /// </summary>
        /// <param name="sourcePath">The directory from which you want to load files.</param>
        /// <param name="fileName">The name of the file you want to load from the source.</param>
        void Load(string sourcePath, string fileName);

        /// <summary>
        /// Store files in a directory.
        /// </summary>
        /// <param name="destinationPath">The directory in which you want to store files.</param>
        /// <param name="fileName">The name of the file you want to store in the destination.</param>
        void Save(string destinationPath, string fileName);

        /// <summary>
        /// Delete a file from the specified directory.
        /// </summary>
        /// <param name="path">The directory from which you want to delete a file.</param>
        /// <param name="fileName">The name of the file you want to delete from the specified path.</param>
        void Delete(string path, string fileName);

        /// <summary>
        /// Get all built files for the specified file.
        /// </summary>
        /// <param name="fileName">The file whose built files will be returned.</param>
        /// <param name="buildTarget">The target.</param>
        /// <returns>The files.</returns>
        string[] GetBuildFiles(string sourcePath, string fileName, TargetEnum buildTarget);

        /// <summary>
        /// Get the build directories for the specified file.
        /// </summary>
        /// <param name="fileName">The file whose directories will be returned.</param>
        /// <param name="buildTarget">The target.</param>
        /// <returns>The directories.</returns>
        string[] GetBuildDirectories(string sourcePath, string fileName, TargetEnum buildTarget);

        /// <summary>
        /// Gets a list of files that should not be built for the specified target.
        /// </summary>
        /// <param name="buildTarget">The <see cref="TargetEnum"/> whose files to ignore should be returned.</param>
        string[] GetFilesToIgnore(string sourcePath, TargetEnum buildTarget);
    }
}
