using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface for a file to add to the project with a virtual file support.
    /// </summary>
    public interface IAdditionalFileInfo
    {
        /// <summary>
        /// Filename of the file including extension
        /// </summary>
        string Filename { get; }

        /// <summary>
        /// create a readable stream of the file
        /// </summary>
        /// <returns>the file</returns>
        Stream CreateStream();
    }
}
