/*
 * Declares the file and directory operations available to the project merge code: listing,
 * existence checks, copying, comparing, creating, deleting, clearing and moving. GetAllFiles and
 * GetAllDirectories default their search pattern to "*". DeleteDirectory takes a flag that asks
 * for read-only and system items to be deleted as well.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
    public interface IDirectoryService
    {
        IEnumerable<string> GetFiles(string path);

        IEnumerable<string> GetFiles(string path, string searchPattern);

        IEnumerable<string> GetAllFiles(string path, string searchPattern = "*");

        IEnumerable<string> GetAllDirectories(string path, string searchPattern = "*");

        bool DirectoryExists(string path);

        bool FileExists(string filePath);

        void CopyFile(string sourceFilePath, string destinationFilePath);

        bool CompareFiles(string file1, string file2);

        void CreateDirectory(string directoryPath);

        void DeleteDirectory(string directoryPath, bool forceDeletionOfReadonlyAndSystemItems);

        void DeleteFile(string filePath);

        void ClearDirectory(string directoryPath);

        void MoveDirectory(string sourceDirectory, string destinationDirectory);

        string GetDirectoryRoot(string path);
    }
}
