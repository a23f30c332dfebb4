/*
 * Declares how merge code makes file objects from a path or from a file with a new extension, and
 * checks whether a path exists.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
    public interface IFileInfoFactory
    {
        FileInfo CreateFileInfo(string path);
        FileInfo CreateFileInfo(FileInfo fileInfo, string newExtension);
        T CreateFileInfo<T>(string path) where T : FileInfo;
        bool Exists(string path);
    }
}
