using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A zip file opened or created on disk; disposing it closes the file.
    /// </summary>
    public interface IZipFileArchive : IZipFileFolder, IDisposable
    {
    }
}
