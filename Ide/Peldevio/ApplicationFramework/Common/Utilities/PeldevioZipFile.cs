/*
 * Opens or creates a zip archive on disk through DotNetZip and adds lookups of single entries to
 * the add and extract operations inherited from PeldevioZipFileFolder. Each constructor builds the
 * ZipFile first through CreateZipFile and passes it to the base class, which holds and disposes
 * it. This class keeps the disk path for logging and for Delete. Entry lookups match the stored
 * entry name exactly. The explicit IDisposable.Dispose runs the cleanup at most once: it closes
 * the streams in the dictionary, then lets the base dispose the archive.
 */
using Ionic.Zip;
using Ionic.Zlib;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using CompressionMethod = Ionic.Zip.CompressionMethod;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Object acts as a wrapper for Ionic.Zip.ZipFile. It provides helper methods to insert and extract files.
    /// </summary>
    public class PeldevioZipFile : PeldevioZipFileFolder, Peldevio.ApplicationFramework.Interfaces.IZipFileArchive
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(PeldevioZipFile));
        /// <summary>
        /// Streams keyed by name; Delete and Dispose(true) both close every stream in it.
        /// </summary>
        private readonly Dictionary<string, Stream> m_extractedFileStreamDictionary;
        /// <summary>
        /// Disk path of the archive, used in log messages and as the file that Delete removes.
        /// </summary>
        private readonly string m_zipDiskFile;
        /// <summary>
        /// Set by InternalDisposalChecker so a second call to IDisposable.Dispose does nothing.
        /// </summary>
        private bool m_disposed;
        /// <summary>
        /// Used to obtain the initialized zip file object
        /// </summary>
        /// <param name="zipFilePath">path to zip file</param>
        public PeldevioZipFile(string zipFilePath, string password)
            : base(CreateZipFile(zipFilePath, password))
        {
            this.m_zipDiskFile = zipFilePath;
            this.m_extractedFileStreamDictionary = new Dictionary<string, Stream>();
        }

        /// <summary>
        /// Used to obtain the initialized zip file object
        /// </summary>
        /// <param name="zipFilePath">path to zip file</param>
        public PeldevioZipFile(string zipFilePath)
            : this(zipFilePath, string.Empty)
        {
        }

        /// <summary>
        /// Create zip instance
        /// </summary>
        /// <param name="zipDiskFile"></param>
        /// <returns></returns>
        public static ZipFile CreateZipFile(string zipDiskFile)
        {
            return CreateZipFile(zipDiskFile, string.Empty);
        }

        /// <summary>
        /// Create zip instance
        /// </summary>
        /// <param name="zipDiskFile"></param>
        /// <param name="password">password to zip file</param>
        /// <returns></returns>
        private static ZipFile CreateZipFile(string zipDiskFile, string password)
        {
            try
            {
                // DotNetZip reads an existing archive at this path or starts an empty one that
                // Save writes there. With no compression, entries are stored as-is, and UTF-8 is
                // used only for names that the default encoding cannot hold.
                var zipFile = new ZipFile(zipDiskFile) { CompressionLevel = CompressionLevel.None, CompressionMethod = CompressionMethod.None, AlternateEncoding = Encoding.UTF8, AlternateEncodingUsage = ZipOption.AsNecessary };

            // A null or empty password leaves the archive without a password.
            if (string.IsNullOrEmpty(password) == false)
                    zipFile.Password = password;
                return zipFile;
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable existing archive, reaches the caller as an
                // IOException with the original as inner exception.
                throw new IOException("Not able to create zip file.", ex);
            }
        }

        #region Methods

        public string GetStringFromFile(string fileName)
        {
            try
            {
                var file = ZipFile.Entries.Where(f => f.FileName.Equals(fileName));
                if (file != null)
                {
                    // When no entry has this name, First throws, the catch logs the message, and
                    // the method returns string.Empty.
                    using (var sr = new StreamReader(file.First().OpenReader()))
                        return sr.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                m_log.Error(ex.Message);
            }
            return string.Empty;
        }

        public ZipEntry GetFile(string fileName)
        {
            // Ordinal, case-sensitive match against the full stored name, including any folder
            // part such as "images/a.png".
            var file = ZipFile.Entries.Where(f => f.FileName.Equals(fileName));

            if (file.Any())
            {
                m_log.DebugFormat("Getting entry \"{0}\" from archive \"{1}\".", fileName, m_zipDiskFile);
                return file.First();
            }

            m_log.ErrorFormat("Attempted to reference entry \"{0}\" that does not exist in archive \"{1}\". This could result in downstream errors. If the file should exist, please only use the \"{0}\" parameter as the file name whenever it is passed as such to all reflected methods in the project and any other generated or user modified code.", fileName, m_zipDiskFile);
            // A missing entry is logged and returned as null rather than thrown, so callers must
            // check the result.
            return null;
        }
        public void Delete()
        {
            // close the streams
            foreach (var stream in this.m_extractedFileStreamDictionary.Values)
            {
                stream.Close();
            }
            // Only the disk file is deleted; the ZipFile held by the base class is not disposed
            // here.
            FileHelper.Delete(this.m_zipDiskFile);
        }


        #endregion

        #region IDisposable

        #region Private Methods

        /// <summary>
        /// our clean up code goes in here
        /// </summary>
        /// <param name="isDisposing"></param>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                foreach (var extractedFileStream in this.m_extractedFileStreamDictionary.Values)
                {
                    extractedFileStream.Close();
                }
            }
            // The base disposes the ZipFile after the streams above are closed.
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// implement IDisposable Dispose(bool)
        /// </summary>
        private void InternalDisposalChecker()
        {
            // protect against multiple dispose
            if (this.m_disposed)
            {
                return;
            }

            // The flag is set before Dispose(true) runs, so a re-entrant call returns at once.
            this.m_disposed = true;

            // call full dispose
            this.Dispose(true);
        }

        #endregion Private Methods

        #region IDisposable members

        [DebuggerStepThrough]
        void IDisposable.Dispose()
        {
            this.InternalDisposalChecker();
        }

        #endregion IDisposable members

        #endregion IDisposable
    }
}
