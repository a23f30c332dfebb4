using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using Peldevio.Compression.Entities;
using Peldevio.Compression.Interfaces;

namespace Peldevio.Compression
{
    /// <summary>Opens and creates zip archives (on DotNetZip).</summary>
    public static class ZipArchive
    {
        /// <summary>Opens the archive at the path; a path with no file gives a new, empty archive there.</summary>
        public static IZipArchive Open(string path, string password)
        {
            ZipFile zipFile = File.Exists(path) ? ZipFile.Read(path) : new ZipFile(path);
            zipFile.Password = password;
            return new DotNetZipArchive(zipFile);
        }

        /// <summary>Creates a new, empty archive at the path, replacing a file there when it is written.</summary>
        public static IZipArchive Create(string path)
        {
            return new DotNetZipArchive(new ZipFile(path));
        }

        private sealed class DotNetZipArchive : IZipArchive
        {
            private readonly ZipFile m_ZipFile;

            public DotNetZipArchive(ZipFile zipFile)
            {
                m_ZipFile = zipFile;
            }

            public IReadOnlyList<IZipEntry> GetEntries()
            {
                return m_ZipFile.Entries.Where(entry => !entry.IsDirectory).Select(entry => (IZipEntry)new Entry(entry)).ToList();
            }

            public void PerformOperationsAsBatch(IEnumerable<ZipOperation> operations)
            {
                var openedStreams = new List<Stream>();
                try
                {
                    foreach (ZipOperation operation in operations)
                    {
                        var insert = operation as InsertZipEntry;
                        if (insert != null)
                        {
                            Stream stream = insert.StreamFactory();
                            openedStreams.Add(stream);
                            ZipEntry entry = m_ZipFile.UpdateEntry(insert.EntryName, stream);
                            entry.Comment = insert.Comment;
                            entry.CompressionMethod = insert.CompressionMethod == Entities.CompressionMethod.Store
                                ? Ionic.Zip.CompressionMethod.None
                                : Ionic.Zip.CompressionMethod.Deflate;
                            if (insert.LastModified.HasValue)
                                entry.LastModified = insert.LastModified.Value;
                        }
                        else if (m_ZipFile.ContainsEntry(operation.EntryName))
                        {
                            m_ZipFile.RemoveEntry(operation.EntryName);
                        }
                    }

                    m_ZipFile.Save();
                }
                finally
                {
                    foreach (Stream stream in openedStreams)
                    {
                        stream.Dispose();
                    }
                }
            }

            public void AddOrUpdateBatch(IEnumerable<InsertZipEntry> entries)
            {
                PerformOperationsAsBatch(entries);
            }

            public void RemoveBatch(IEnumerable<string> entryNames)
            {
                PerformOperationsAsBatch(entryNames.Select(name => new DeleteZipEntry(name)));
            }

            public void ExtractAll(string path)
            {
                m_ZipFile.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
            }

            public void AddDirectory(string path, string searchPattern, SearchOption searchOption)
            {
                string root = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                foreach (string file in Directory.GetFiles(root, searchPattern, searchOption))
                {
                    string folderInArchive = Path.GetDirectoryName(file).Substring(root.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    m_ZipFile.UpdateFile(file, folderInArchive);
                }

                m_ZipFile.Save();
            }

            public void Dispose()
            {
                m_ZipFile.Dispose();
            }
        }

        private sealed class Entry : IZipEntry
        {
            private readonly ZipEntry m_Entry;

            public Entry(ZipEntry entry)
            {
                m_Entry = entry;
            }

            public string Name => m_Entry.FileName;

            public string Comment => m_Entry.Comment;

            public DateTime LastModified => m_Entry.LastModified;

            public Stream GetStream()
            {
                var stream = new MemoryStream();
                m_Entry.Extract(stream);
                stream.Position = 0;
                return stream;
            }
        }
    }
}
