using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.Compression.Entities;

namespace Peldevio.Compression.Interfaces
{
    /// <summary>An entry of a zip archive.</summary>
    public interface IZipEntry
    {
        string Name { get; }

        string Comment { get; }

        DateTime LastModified { get; }

        /// <summary>The entry's content, read into a stream of its own.</summary>
        Stream GetStream();
    }

    /// <summary>
    /// A zip archive open for reading and changing; the changes of a batch are written when the
    /// batch is done.
    /// </summary>
    public interface IZipArchive : IDisposable
    {
        IReadOnlyList<IZipEntry> GetEntries();

        /// <summary>Runs the inserts and deletes in order, then writes the archive once.</summary>
        void PerformOperationsAsBatch(IEnumerable<ZipOperation> operations);

        void AddOrUpdateBatch(IEnumerable<InsertZipEntry> entries);

        void RemoveBatch(IEnumerable<string> entryNames);

        /// <summary>Extracts every entry below the folder, overwriting files there.</summary>
        void ExtractAll(string path);

        /// <summary>Adds the files below the folder that match the pattern, under their paths relative to it, and writes the archive.</summary>
        void AddDirectory(string path, string searchPattern, SearchOption searchOption);
    }
}
