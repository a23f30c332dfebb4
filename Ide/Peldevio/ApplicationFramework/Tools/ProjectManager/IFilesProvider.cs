/*
 * Lists the file system entries under a target path as a sequence.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal interface IFilesProvider
    {
        IEnumerable<string> GetFileSystemEntries(string targetPath);
    }
}
