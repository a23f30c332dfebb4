/*
 * Keeps one zip archive in the current target's build files folder in step with a set of files,
 * keying every entry by file name alone. RefreshFiles adds only files whose names are not yet
 * entries, in one batch. RemoveUnusedFilesInZip drops entries whose names are not in the given
 * list. GetLastModified reports each entry's stored date. Each of these three operations opens the
 * archive through CreateOrOpenZipFile and disposes it before returning, so no archive handle is
 * kept between calls. Callers reach them through the explicit interface members, which forward to
 * the protected virtual methods.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Api.ProjectTarget;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.Compression;
using Peldevio.Compression.Entities;
using Peldevio.Compression.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.RenderableControl
{
    public class RenderableControlServiceIde : IRenderableControlServiceIde
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(RenderableControlServiceIde));

        /// <summary>
        /// Created on first use through _file.
        /// </summary>
        private FileHelper _fileHelper;

        /// <summary>
        /// This and the next two properties resolve the service from the container on every access
        /// rather than caching it.
        /// </summary>
        private IProjectManager _projectManager => Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>();

        private ITargetService _targetService => Core.Api.Service.ServiceContainerCF.GetService<ITargetService>();

        private IBuildService _buildService => Core.Api.Service.ServiceContainerCF.GetService<IBuildService>();

        /// <summary>
        /// Combines the target's build files folder with "App" plus the extension, so a folder
        /// "C:\build" gives "C:\build\App" followed by that extension.
        /// </summary>
        protected virtual string ZipFilePath => Path.Combine(_targetService.CurrentTargetInfo.BuildFilesPath, $"App{RenderableDesignerMixin.ExtendedFileExtension}");

        /// <summary>
        /// Opens the archive at ZipFilePath. On any failure it logs the error, deletes the existing
        /// file and tries once more, and returns null if the second attempt also fails.
        /// </summary>
        private IZipArchive CreateOrOpenZipFile(bool retryOnError = true)
        {
            try
            {
                return ZipArchive.Open(ZipFilePath, null);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

                // The file is removed so that the retry does not meet the same file again.
                DeleteExisitingZipFile();

                // Passing false stops the recursion after one retry.
                return retryOnError ? CreateOrOpenZipFile(false) : null;
            }
        }

        private FileHelper _file => _fileHelper ??= new FileHelper();

        private void DeleteExisitingZipFile()
        {
            if (_file.Exists(ZipFilePath))
            {
                _file.Delete(ZipFilePath);
            }
        }

        /// <summary>
        /// Existing entries are never overwritten. Any exception is logged and swallowed, so
        /// callers see no error.
        /// </summary>
        protected virtual void RefreshFiles(IList<string> filePaths)
        {
            try
            {
                using (var archive = CreateOrOpenZipFile())
                {
                    // The default HashSet comparison is case-sensitive, unlike the dictionary
                    // built in GetLastModified.
                    var entryNames = archive.GetEntries().Select(e => e.Name).ToHashSet();

                    var insertedEntries = new List<InsertZipEntry>();
                    // Compatibility mode uses Store, which is zip's uncompressed method. Every
                    // other mode uses Stub.
                    var compressionMethod =
                        _projectManager.Project.GraphicsQualityMode == GraphicsQualityMode.Compatibility
                            ? CompressionMethod.Store
                            : CompressionMethod.Stub;

                    foreach (string path in filePaths)
                    {
                        // Avoid updating the zip entries with LastModified because the new LastModified time leads to hitting the cache of RenderableImage.
                        // Perhaps should be optimized, for example, using date and hash code when comparing the contents of files.
                        // I judged that comparing the hash code of every image file makes app startup time slow, so I decided not to update the zip entries for now.
                        if (entryNames.Contains(Path.GetFileName(path)))
                        {
                            continue;
                        }

                        // The entry gets an opener delegate instead of an open stream, and its
                        // name is the bare file name without folders.
                        var insertedEntry = new InsertZipEntry(() => File.OpenRead(path), Path.GetFileName(path))
                        {
                            CompressionMethod = compressionMethod
                        };

                        // The date is the time of insertion, not the file's own write time. It is
                        // the date GetLastModified reports later.
                        insertedEntry.LastModified = DateTime.Now;

                        insertedEntries.Add(insertedEntry);
                    }


                    archive.AddOrUpdateBatch(insertedEntries);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to refresh zip entry.", ex);
            }
        }

        /// <summary>
        /// Removes each entry whose name is not the file name of a used path. For example, with
        /// used paths ["img/x.png"] and entries x.png and y.png, only y.png is removed. Errors
        /// while collecting and removing are written to the console.
        /// </summary>
        protected virtual void RemoveUnusedFilesInZip(IList<string> usedFilePaths)
        {
            using (var archive = CreateOrOpenZipFile())
            {
                var entries = archive.GetEntries();

                var usedFileNames = new HashSet<string>(usedFilePaths.Select(Path.GetFileName));

                IList<string> removedEntryNames = new List<string>();

                try
                {
                    foreach (var zipEntry in entries)
                    {
                        if (usedFileNames.Contains(zipEntry.Name))
                        {
                            continue;
                        }

                        removedEntryNames.Add(zipEntry.Name);
                    }

                    // RemoveBatch is called only when at least one entry is unused.
                    if (removedEntryNames.Any())
                    {
                        archive.RemoveBatch(removedEntryNames);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Maps entry names to dates, ignoring case. Two entry names that differ only in case make
        /// ToDictionary throw.
        /// </summary>
        protected virtual Dictionary<string, DateTime> GetLastModified()
        {
            using (var archive = CreateOrOpenZipFile())
            {
                return archive.GetEntries().ToDictionary(e => e.Name, e => e.LastModified, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// These explicit members let callers use the interface while subclasses override the
        /// protected virtual methods.
        /// </summary>
        string IRenderableControlServiceIde.ZipFilePath => ZipFilePath;

        void IRenderableControlServiceIde.RefreshFiles(IList<string> filePaths) => RefreshFiles(filePaths);

        void IRenderableControlServiceIde.RemoveUnusedFilesInZip(IList<string> usedFilePaths) => RemoveUnusedFilesInZip(usedFilePaths);

        Dictionary<string, DateTime> IRenderableControlServiceIde.GetLastModified() => GetLastModified();

        // Entries are dated by file name alone, as they are stored.
        bool IRenderableControlServiceIde.TryGetLastModifiedDate(string filePath, out DateTime lastModifiedDate) => GetLastModified().TryGetValue(Path.GetFileName(filePath), out lastModifiedDate);
    }
}
