using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Reads the file of storage table versions deployed with a project.
    /// </summary>
    public interface IStorageTableVersionsServiceCF
    {
        IStorageTableVersions DeserializeStorageTableVersionsFile(string path);

        IStorageTableVersions DeserializeStorageTableVersionsStream(Stream stream);
    }
}
