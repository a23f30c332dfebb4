namespace Peldevio.ApplicationFramework.Common.IO
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// System.IO.Directory wrapper.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class DirectoryWrapper : IDirectoryWrapper
    {
        /// <summary>
        /// Determine whether the given path refers to an existing directory on disk.
        /// </summary>
        /// <param name="path">Directory path</param>
        /// <returns>True if path refers to an existing directory; false otherwise.</returns>
        public bool Exists(string path)
        {
            // Returns false rather than throwing for missing, invalid or inaccessible paths.
            return Directory.Exists(path);
        }

        /// <summary>
        /// Create all of the directories and subdirectories as specified by path.
        /// </summary>
        /// <param name="path">Directory path</param>
        public void CreateDirectory(string path)
        {
            // Creates every missing parent too, and does nothing if the directory already exists.
            Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Returns the names of the files in the specified directory.
        /// </summary>
        /// <param name="path">The path to the directory to search.</param>
        /// <returns>An array containing the names of the files in the specified directory.</returns>
        public string[] GetFiles(string path)
        {
            // Only the top level of the directory is listed, and full paths are returned, not bare
            // names.
            return Directory.GetFiles(path);
        }

        /// <summary>
        /// Returns the names of the files in the specified directory that match the specified search pattern and directory usage options.
        /// </summary>
        /// <param name="path">The path to the directory to search.</param>
        /// <param name="searchPattern">Search pattern used to look for a directory recursively.</param>
        /// <param name="searchOption">Specifies whether to search the current directory, or the current directory and all subdirectories.</param>
        /// <returns>
        /// An array containing the names of the files in the specified directory that match the specified search pattern.
        /// </returns>
        public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            // With SearchOption.AllDirectories every subfolder is scanned and the full list is
            // built before the method returns.
            return Directory.GetFiles(path, searchPattern, searchOption);
        }

        /// <summary>
        /// Deletes the specified directory.
        /// </summary>
        /// <param name="path">The directory to delete.</param>
        /// <param name="recursive">If set to <see langword="true"/> the directory will be deleted along with subdirectories and files.</param>
        public void Delete(string path, bool recursive = false)
        {
            // With recursive false, a directory that is not empty throws IOException.
            Directory.Delete(path, recursive);
        }

        /// <summary>
        /// Gets the parent directory of the specified path.
        /// </summary>
        public DirectoryInfo GetParent(string path)
        {
            return Directory.GetParent(path);
        }

        public string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }
    }
}
