/*
 * Adds files, text, images and folders to a DotNetZip archive, reads entries back as in-memory
 * streams, and extracts the whole archive. Single files, text and images go through
 * AddFileAndHandleException, which adds the file at the archive root and saves at once. Text and
 * images are first written to a temporary file named after the entry, and that file is deleted
 * after the save. Folder adds only queue the files in the ZipFile, so SaveZipFile must be called
 * to write them. Before anything is written, ExpandTo checks that every entry resolves inside the
 * target folder.
 */
using Ionic.Zip;
using log4net;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Holds one ZipFile shared with derived classes and with the nested folder class, and disposes
    /// it in Dispose(true).
    /// </summary>
    public class PeldevioZipFileFolder : IZipFileFolder
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(PeldevioZipFileFolder));
        /// <summary>
        /// Public so the nested PeldevioZipfileFolderMock can add entries to the same archive.
        /// </summary>
        public readonly ZipFile m_zipFile;
        private readonly FileHelper m_fileHelper;

        internal PeldevioZipFileFolder(ZipFile zipFile)
        {
            this.m_zipFile = zipFile;
            this.m_fileHelper = new FileHelper();
        }

        #region Public Methods

        /// <summary>
        /// Gets the entries of the archive
        /// </summary>
        public IEnumerable<ZipEntry> GetFiles()
        {
            return this.m_zipFile.Entries;
        }

        #endregion Public Methods

        #region Properties

        protected ZipFile ZipFile
        {
            get { return this.m_zipFile; }
        }

        protected FileHelper FileHelper
        {
            get { return this.m_fileHelper; }
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// When disk is true, the file at filePath is deleted after a successful add and save.
        /// Every exception is logged and swallowed, so callers cannot tell whether the add
        /// succeeded.
        /// </summary>
        private void AddFileAndHandleException(string filePath, bool disk)
        {
            var tempFilePath = string.Empty;

            try
            {
                try
                {
                    // The file goes to the archive root, and the save follows at once. DotNetZip
                    // reads the source file only during Save, so the file must still exist at that
                    // point.
                    this.m_zipFile.AddFile(filePath, "");
                    this.Save();
                }
                catch (Exception ex)
                {
                    // A file already in the temp folder gets no second copy. Throwing here hands
                    // the error to the outer catch, which also limits the retry below to one
                    // level.
                    if (this.IsInDirectory(filePath))
                    {
                        throw new IOException(string.Format(CultureInfo.CurrentCulture, "Unable to add: {0}", filePath), ex);
                    }

                    var logString = string.Format(CultureInfo.CurrentCulture, "{0}. Attempt will be made to copy to safe location before add.", filePath);
                    m_log.Warn(logString, ex);

                    // copy the unsafe file to a temp file
                    tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(filePath));
                    // Copies the file to the temp folder under its own name, overwriting any file
                    // already there.
                    File.Copy(filePath, tempFilePath, true);

                    // The retry passes disk as true, so the nested call deletes the temp copy
                    // after saving. This frame's own disk flag still decides whether the original
                    // is deleted.
                    AddFileAndHandleException(tempFilePath, true);
                }

                if (disk)
                {
                    if (File.Exists(filePath))
                    {
                        // This runs only after Save has read the file, so deleting it here does
                        // not lose the entry.
                        File.Delete(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorString = string.Format(CultureInfo.CurrentCulture, "Failed to add {0} to the archive.", filePath);
                m_log.Error(errorString, ex);
            }
        }

        private void Save()
        {
            this.m_zipFile.Save();
        }

        private void AddStreamItem(Stream stream, string fileName)
        {
            // The entry name becomes a file name in the temp folder, so "logo.png" is written to
            // "<temp>\logo.png".
            var localFile = this.GetFilePath(fileName);

            // CreateNew throws if that temp file already exists. The exception is not caught here
            // and reaches the caller of AddImageToZip.
            using (var writeStream = new FileStream(localFile, FileMode.CreateNew))
            {
                this.m_fileHelper.CopyStream(stream, writeStream);
            }

            // Passing true removes the temp file once it is in the archive.
            this.AddFileAndHandleException(localFile, true);
        }

        private bool IsInDirectory(string filePath)
        {
            // Path.GetTempPath ends with a separator, so GetDirectoryName returns the temp folder
            // itself. For example, with temp "C:\Temp\", the file "C:\Temp\a.png" gives "C:\Temp",
            // which matches. The comparison is ordinal and case-sensitive.
            return Path.GetDirectoryName(filePath).StartsWith(Path.GetDirectoryName(Path.GetTempPath()), StringComparison.Ordinal);
        }

        private string GetFilePath(string fileName)
        {
            var directory = Path.GetTempPath();
            if (Directory.Exists(directory) == false)
            {
                // Creates the temp folder if it is missing, so the file writes in AddStreamItem
                // and AddText can succeed.
                Directory.CreateDirectory(directory);
            }

            return Path.Combine(directory , fileName);
        }

        private void EnsureEntriesStayWithin(string extractPath)
        {
            // A null or empty path means the current directory, as an extraction target.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(extractPath) ? "." : extractPath);
            var separator = Path.DirectorySeparatorChar.ToString();
            // The trailing separator stops "C:\out" from accepting a sibling such as
            // "C:\outside\x.txt".
            var basePrefix = basePath.EndsWith(separator, StringComparison.Ordinal) ? basePath : basePath + separator;

            foreach (var entry in this.m_zipFile.Entries)
            {
                // Leading slashes are removed so that a rooted name such as "/x.txt" is combined
                // under basePath instead of replacing it. For example, basePath "C:\out" and entry
                // "../x.txt" resolve to "C:\x.txt", which fails the check below.
                var targetPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName.TrimStart('/', '\\')));
                // Comparisons ignore case, matching Windows paths. An entry that resolves to
                // basePath itself, such as "./", is allowed.
                if (!targetPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase) &&
                    !string.Equals(targetPath, basePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException(string.Format(CultureInfo.CurrentCulture, "Entry {0} lies outside the extraction folder.", entry.FileName));
                }
            }
        }
        #endregion Private Methods

        #region IDisposable members

        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // A null archive means there is nothing to dispose.
                if (this.m_zipFile == null)
                {
                    return;
                }

                this.m_zipFile.Dispose();
            }
        }

        #endregion IDisposable members

        #region IZipFileFolder Members

        /// <summary>
        /// A folder view returned by CreateFolder. Every member throws NotImplementedException
        /// except AddFiles(IList&lt;string&gt;), which adds each file under FolderName in the
        /// parent's archive without saving.
        /// </summary>
        public class PeldevioZipfileFolderMock : IZipFileFolder
        {
            private PeldevioZipFileFolder PeldevioZipFileFolderForFolder { get; set; }
            private string FolderName { get; set; }

            public PeldevioZipfileFolderMock(PeldevioZipFileFolder zipFileFolder, string folderName)
            {
                this.PeldevioZipFileFolderForFolder = zipFileFolder;
                this.FolderName = folderName;
            }

            #region IZipFileFolder Members

            void IZipFileFolder.AddImageToZip(Stream stream, string fileName)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddImageToZip(BitmapSource bitmap, string fileName)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddText(string text, string fileName)
            {
                throw new NotImplementedException();
            }

            bool IZipFileFolder.TryGetStream(string fileName, out Stream stream)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddFiles(string sourcefolder)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddAllFilesInRoot(string sourceFolder)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddFile(string filePath)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.SaveZipFile()
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.ExpandTo(string extractPath)
            {
                throw new NotImplementedException();
            }

            IEnumerable<string> IZipFileFolder.GetFilePaths()
            {
                throw new NotImplementedException();
            }

            IZipFileFolder IZipFileFolder.CreateFolder(string zipFolderName)
            {
                throw new NotImplementedException();
            }

            void IZipFileFolder.AddFiles(IList<string> fileNames)
            {
                foreach (var fileName in fileNames)
                {
                    // Queues each file in the folder named FolderName inside the archive; nothing
                    // is written until the parent saves.
                    this.PeldevioZipFileFolderForFolder.m_zipFile.AddFile(fileName, this.FolderName);
                }
            }

            #endregion IZipFileFolder Members

        }

        #region IZipFileFolder members

        [DebuggerStepThrough]
        void IZipFileFolder.AddImageToZip(Stream stream, string fileName)
        {
            // The stream is written to a temp file and added as an entry at the archive root.
            this.AddStreamItem(stream, fileName);
        }

        void IZipFileFolder.AddImageToZip(BitmapSource bitmap, string fileName)
        {
            var bitmapHelper = new BitmapHelper();

            using (var stream = new MemoryStream())
            {
                // The bitmap is written into a memory stream, which AddStreamItem then stores
                // through a temp file like any other stream.
                bitmapHelper.WriteImageToStream(stream, bitmap);
                this.AddStreamItem(stream, fileName);
            }
        }

        void IZipFileFolder.AddText(string text, string fileName)
        {
            try
            {
                var localFile = this.GetFilePath(fileName);
                // WriteAllText overwrites any temp file of the same name;
                // AddFileAndHandleException then adds it, saves, and deletes it.
                File.WriteAllText(localFile, text);
                this.AddFileAndHandleException(localFile, true);
            }
            catch (Exception ex)
            {
                // Failures before the add, such as a temp write error, are logged and swallowed
                // like those inside the add.
                m_log.Error(ex.Message);
            }
        }

        /// <summary>
        /// Adds the files in a folder to the zip archive
        /// </summary>
        /// <param name="sourcefolder"></param>
        void IZipFileFolder.AddFiles(string sourcefolder)
        {
            if (sourcefolder == null)
                return;

            // The folder is stored under its last path segment: "C:/data/images/" becomes "images"
            // once the trailing '/' is trimmed. The archive is not saved here.
            this.m_zipFile.AddDirectory(sourcefolder, Path.GetFileName(sourcefolder.TrimEnd(new[] { '/' })));
        }

        [Obsolete("This method is deprecated.")]
        void IZipFileFolder.AddFiles(IList<string> fileNames)
        {
            throw new NotImplementedException();
        }

        // ADD ALL FILES IN FOLDER TO ROOT OF ZIP FILE
        void IZipFileFolder.AddAllFilesInRoot(string sourceFolder)
        {
            // Only the folder's top-level files are added, at the archive root, and they are not
            // saved until SaveZipFile runs.
            this.m_zipFile.AddFiles(Directory.GetFiles(sourceFolder), "");
        }

        /// <summary>
        /// Adds file to the archive
        /// </summary>
        /// <param name="filePath">absolute path of the file to be added to the archive</param>
        [DebuggerStepThrough]
        void IZipFileFolder.AddFile(string filePath)
        {
            // The caller's file is kept on disk, because disk is false.
            this.AddFileAndHandleException(filePath, false);
        }

        /// <summary>
        /// Saves the zip file to the disk
        /// </summary>
        [DebuggerStepThrough]
        void IZipFileFolder.SaveZipFile()
        {
            this.Save();
        }

        /// <summary>
        /// Extracts all he files to the specified path
        /// </summary>
        /// <param name="extractPath">path to extract the files to</param>
        void IZipFileFolder.ExpandTo(string extractPath)
        {
            try
            {
                // All entries are checked first, so one entry outside the target aborts before any
                // file is extracted.
                this.EnsureEntriesStayWithin(extractPath);
                // Existing files at the target are overwritten without prompting.
                this.m_zipFile.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
            }
            catch (BadPasswordException badPasswordEx)
            {
                // A wrong or missing password reaches the caller as a SecurityException.
                throw new SecurityException(badPasswordEx.Message, badPasswordEx);
            }
            catch (Exception ex)
            {
                // Every other failure, including the IOException from the path check, is wrapped
                // again as an IOException with the same message.
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// To Get all the file names that currently reside in the zip file
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> IZipFileFolder.GetFilePaths()
        {
            // Stored entry names as a lazy sequence, evaluated each time it is enumerated.
            return this.GetFiles().Select(f => f.FileName);
        }

        /// <summary>
        /// (Obsolete) Creates a folder in the zip and returns it, but rather than storing
        /// itself, it hands up the reference to the root zip and this folder is unusable.
        /// This method is deprecated. Create folders implicitly by creating a zip file with
        /// fully qualified paths of all files and there is no guarantee which order they
        /// arrive in.
        /// </summary>
        /// <param name="zipFolderName">folder name to create</param>
        /// <returns>unusable IZipFileFolder instance</returns>
        [Obsolete("This method is deprecated.")]
        IZipFileFolder IZipFileFolder.CreateFolder(string zipFolderName)
        {
            // intentionally doesn't store this reference
            return new PeldevioZipfileFolderMock(this, zipFolderName);
        }

        /// <summary>
        /// Returns false with a null stream when no entry matches exactly. Otherwise the caller
        /// receives a new MemoryStream holding the whole uncompressed entry and is responsible for
        /// disposing it.
        /// </summary>
        bool IZipFileFolder.TryGetStream(string fileName, out Stream stream)
        {
            var file = m_zipFile.Entries.Where(f => f.FileName.Equals(fileName));
            if (file.Any() == false)
            {
                stream = null;
                return false;
            }

            var zipEntry = file.First();
            // The initial capacity comes from the entry's recorded uncompressed size, narrowed
            // from long to int.
            stream = new MemoryStream((int)zipEntry.UncompressedSize);

            using (var readStream = zipEntry.OpenReader())
            {
                this.m_fileHelper.CopyStream(readStream, stream);
            }
            return true;
        }

        #endregion IZipFileFolder members

        #endregion IZipFileFolder Members
    }
}
