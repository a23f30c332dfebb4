using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderableControlServiceIde
    {
        /// <summary>
        /// Reloads the given files into the renderable-control store.
        /// </summary>
        void RefreshFiles(IList<string> files);

        /// <summary>
        /// Anything in the zip that is not in usedFilePaths is removed, so an incomplete list
        /// deletes files still in use.
        /// </summary>
        void RemoveUnusedFilesInZip(IList<string> usedFilePaths);

        /// <summary>
        /// Returns false when the file has no recorded date, and lastModifiedDate is then
        /// unspecified.
        /// </summary>
        bool TryGetLastModifiedDate(string filePath, out DateTime lastModifiedDate);

        /// <summary>
        /// The archive the files are kept in.
        /// </summary>
        string ZipFilePath { get; }

        /// <summary>
        /// The last-modified date of every entry, keyed by file name.
        /// </summary>
        Dictionary<string, DateTime> GetLastModified();
    }
}
