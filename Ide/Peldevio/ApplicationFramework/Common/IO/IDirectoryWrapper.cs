using System.IO;

namespace Peldevio.ApplicationFramework.Common.IO
{
    /// <summary>
    /// The contract DirectoryWrapper implements; the members its callers use.
    /// </summary>
    public interface IDirectoryWrapper
    {
        bool Exists(string path);
        void CreateDirectory(string path);
        string[] GetFiles(string path);
        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
        void Delete(string path, bool recursive = false);
        DirectoryInfo GetParent(string path);
        string[] GetDirectories(string path);
    }
}
