/*
 * Tells, for a given file path, whether that file is to be ignored.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFileBlacklistService
    {
        bool IgnoreFile(string filePath);
    }
}
