/*
 * Wraps another IFileInfoUtility and caches its assembly information per path. A cached entry is
 * reused only while the file's last write time still matches the ticks recorded when it was read.
 * When the time has changed, the entry is dropped and the file is read again through the wrapped
 * utility.
 */
using Core.Utilities.Assertion;
using System.Collections.Generic;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    internal sealed class CachedFileInfoUtility : IFileInfoUtility
    {
        private sealed class FileInfoData
        {
            public AssemblyFileInformation Version { get; set; }

            public long LastWriteTimeTicks { get; set; }
        }

        private readonly IFileInfoUtility fileUtility;
        /// <summary>
        /// Keys are paths as given, compared with the default case-sensitive comparer, so two
        /// spellings of the same file get separate entries.
        /// </summary>
        private readonly Dictionary<string, FileInfoData> cachedFileInformation;

        public CachedFileInfoUtility(IFileInfoUtility fileUtility)
        {
            cachedFileInformation = new Dictionary<string, FileInfoData>();

            Assert.IsNotNull(fileUtility, nameof(fileUtility));
            
            this.fileUtility = fileUtility;
        }

        public AssemblyFileInformation Get(string path)
        {
            return GetOrInsertData(path).Version;
        }

        private FileInfoData GetOrInsertData(string path)
        {
            FileInfoData data;

            if (TryGetAndValidateCachedObject(path, out data))
                return data;
            
            data = new FileInfoData()
            {
                Version = fileUtility.Get(path),
                LastWriteTimeTicks = GetLastWriteTimeTicks(path),
            };
            // Add cannot meet a duplicate key here, because TryGetAndValidateCachedObject has
            // already removed any stale entry for this path.
            cachedFileInformation.Add(path, data);
            return data;
        }

        private bool TryGetAndValidateCachedObject(string path, out FileInfoData data)
        {
            if (!cachedFileInformation.TryGetValue(path, out data))
                return false;

            if (data.LastWriteTimeTicks != GetLastWriteTimeTicks(path))
            {
                cachedFileInformation.Remove(path);
                data = null;
                return false;
            }

            return true;
        }

        private long GetLastWriteTimeTicks(string path)
        {
            FileInfo fileInfo = new FileInfo(path);
            return fileInfo.LastWriteTime.Ticks;
        }
    }
}
