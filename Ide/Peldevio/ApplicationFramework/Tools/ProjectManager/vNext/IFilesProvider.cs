/*
 * Lists the file paths to copy out of a given folder.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal interface IFilesProvider
    {
        IEnumerable<string> GetFilesToCopy(string fromFolder);
    }
}
