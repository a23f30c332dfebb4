using Peldevio.ApplicationFramework.Interfaces;
using System.IO;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// A factory that compresses a folder into a zip file via <see cref="CompressTo(string, string, string)"/>.
    /// </summary>
    public class PeldevioZipFolderFactory
    {
        private DirectoryHelper directoryHelper;
        private FileHelper fileHelper;
        private PeldevioZipFileFactory zipFileFactory;

        /// <summary>
        /// Compress a zip folder to a zip file.
        /// </summary>
        /// <param name="folderToCompress">The folder to compress.</param>
        /// <param name="destinationFilePath">The destination file path.</param>
        /// <param name="password">The password.</param>
        public virtual void CompressTo(string folderToCompress, string destinationFilePath, string password)
        {
            // Any existing archive at the destination is deleted before the new one is created, so
            // a failure later leaves no file there.
            PrepareDestination(destinationFilePath);

            // Disposing the archive releases the file even when adding or saving throws.
            using (IZipFileArchive peldevioZipFile = ZipFileFactory.CreateZipFile(destinationFilePath, password))
            {
                peldevioZipFile.AddFiles(folderToCompress);
                peldevioZipFile.SaveZipFile();
            }
        }

        private void PrepareDestination(string destinationFilePath)
        {
            //  Remove an existing destination file and make sure its folder exists.
            if (FileHelper.Exists(destinationFilePath))
            {
                FileHelper.Delete(destinationFilePath);
            }
            string destinationDirectory = Path.GetDirectoryName(destinationFilePath);
            // A bare file name gives an empty directory, which means the current directory, so
            // nothing is created for it.
            if (!string.IsNullOrEmpty(destinationDirectory) && !DirectoryHelper.Exists(destinationDirectory))
            {
                DirectoryHelper.CreateDirectory(destinationDirectory);
            }
        }

        /// <summary>
        /// The helpers are created lazily on first use; the internal setters let other code in the
        /// assembly substitute them.
        /// </summary>
        internal DirectoryHelper DirectoryHelper
        {
            get { return this.directoryHelper = this.directoryHelper ?? new DirectoryHelper(); }
            set { this.directoryHelper = value; }
        }

        internal FileHelper FileHelper
        {
            get { return this.fileHelper = this.fileHelper ?? new FileHelper(); }
            set { this.fileHelper = value; }
        }

        internal PeldevioZipFileFactory ZipFileFactory
        {
            get { return this.zipFileFactory = this.zipFileFactory ?? new PeldevioZipFileFactory(); }
            set { this.zipFileFactory = value; }
        }
    }
}
