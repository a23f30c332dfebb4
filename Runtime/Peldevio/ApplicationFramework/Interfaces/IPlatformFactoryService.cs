using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides platform-specific functionality
    /// </summary>
    public interface IPlatformFactoryService
    {
        /// <summary>
        /// Gets a platform-specific version of an instance of the specified type.
        /// </summary>
        /// <typeparam name="T">The type</typeparam>
        /// <returns>The instance corresponding to the runtime target type</returns>
        T Create<T>() where T : class;

        /// <summary>
        /// Gets the specified file, converting the name to the correct format for the type of runtime target.
        /// </summary>
        /// <param name="fileName">The file name to convert</param>
        /// <returns>The platform-specific file name</returns>
        string GetFilePath(string fileName);

        /// <summary>
        /// Gets the specified driver file, converting the name to the correct format for the type of runtime target.
        /// </summary>
        /// <param name="fileName">The file name to convert</param>
        /// <returns>The platform-specific file name</returns>
        string GetDriverFilePath(string fileName);

        /// <summary>
        /// Gets the platform-specific referenced files for the specified type.
        /// </summary>
        /// <param name="type">The type whose references are returned.</param>
        /// <returns>The referenced file locations</returns>
        string[] GetReferencedFilePaths(Type type);
    }
}
