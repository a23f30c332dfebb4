using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides methods for reading files from compressed archives.
    /// </summary>
    public interface IZipFile : IDisposable
    {
        /// <summary>
        /// Attempts to gets a stream over the file with the specified name from the
        /// zip file on disk.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        bool TryGetStream( string fileName, out Stream stream );
    }
}
