/*
 * Wraps file, directory and stream operations from System.IO in virtual instance methods, so a
 * subclass can override any of them. Most methods pass straight through to File, Directory or
 * FileInfo. A few add their own rules: skipping a move onto the same path, deleting an existing
 * destination first, or logging instead of throwing on delete. Directory copying runs through a
 * private recursive overload that carries the top destination path down every level.
 * WriteStreamToTemp picks a temp path, WriteStreamToTempFile opens it, and CopyStream rewinds the
 * source through ResetStreamPosition before copying it in 4096-byte chunks.
 */
using System;
using System.IO;
using Core.Utilities.Assertion;
using log4net;

namespace Core.Utilities.IO
{
    public class FileHelperCF
    {
        /// <summary>
        /// Only Delete writes to this logger, to record failures it swallows.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FileHelperCF));

        public virtual void Copy(string sourceFileName, string destinationFileName)
        {
            File.Copy(sourceFileName, destinationFileName);
        }

        public virtual void Create(string path)
        {
            // File.Create returns an open stream, which is closed at once. The result is an empty
            // file, or an existing file cut to zero length, with no handle left open.
            File.Create(path).Close();
        }

        public virtual void Create(string path, int bufferSize)
        {
            File.Create(path, bufferSize).Close();
        }

        public virtual void Copy(string sourceFileName, string destinationFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destinationFileName, overwrite);
        }

        public virtual void CopyDirectory(string sourceDirectory, string destinationDirectory, bool recursive)
        {
            // The destination is passed as the root, so the walk stops if it meets the destination
            // inside the source. For example, copying C:\a to C:\a\b copies a's files into a\b,
            // then skips subfolder C:\a\b instead of copying it into itself endlessly.
            CopyDirectory(sourceDirectory, destinationDirectory, recursive, destinationDirectory);
        }

        public virtual void ClearDirectory(string path)
        {
            // A missing directory is a no-op, not an error. The directory itself is never removed,
            // only its contents.
            if (!Directory.Exists(path))
            {
                return;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            // Each subfolder is deleted with all its contents before the top-level files are
            // removed.
            foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
            {
                subDirectoryInfo.Delete(true);
            }

            FileInfo[] fileInformations = directoryInfo.GetFiles();
            for (int i = 0; i < fileInformations.Length; i++)
            {
                fileInformations[i].Delete();
            }
        }

        /// <summary>
        /// rootDirectory stays the same through every recursive call. The check uses exact string
        /// equality, so the paths must be written identically for the stop to apply.
        /// </summary>
        private void CopyDirectory(string sourceDirectory, string destinationDirectory, bool recursive, string rootDirectory)
        {
            //Fail safe to avoid infinite copy because of a recursive folder structure
            if (sourceDirectory == rootDirectory)
            {
                return;
            }

            if (!Directory.Exists(destinationDirectory))
            {
                // CreateDirectory also creates any missing parent folders.
                Directory.CreateDirectory(destinationDirectory);
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(sourceDirectory);

            FileInfo[] fileInfo = directoryInfo.GetFiles();
            for (int i = 0; i < fileInfo.Length; i++)
            {
                //Copy files overwriting existing files
                FileInfo transferFile = fileInfo[i];
                // Files at this level are copied before any subfolder, and existing files in the
                // destination are overwritten.
                transferFile.CopyTo(Path.Combine(destinationDirectory, transferFile.Name), true);
            }

            if (recursive)
            {
                DirectoryInfo[] directoryInfoArray = directoryInfo.GetDirectories();
                for (int i = 0; i < directoryInfoArray.Length; i++)
                {
                    DirectoryInfo subDirectoryInfo = directoryInfoArray[i];
                    // Each subfolder maps to a folder of the same name under the destination, with
                    // recursion forced on and the original root kept.
                    CopyDirectory(subDirectoryInfo.FullName, Path.Combine(destinationDirectory, subDirectoryInfo.Name), true, rootDirectory);
                }
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public virtual void Delete(string fileName)
        {
            // File.Delete does not throw for a missing file. Other failures, such as access denied
            // or a locked file, are logged and dropped here, whereas DeleteWithException lets them
            // reach the caller.
            try
            {
                File.Delete(fileName);
            }
            catch (Exception exception)
            {
                Logger.Error("Failed to delete [" + fileName, exception);
            }
        }

        public virtual void DeleteWithException(string fileName)
        {
            File.Delete(fileName);
        }

        public virtual bool Exists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// True when the file exists and holds at least one byte.
        /// </summary>
        public virtual bool ExistsAndNotEmpty(string path)
        {
            // Exists is checked first because FileInfo.Length throws for a missing file.
            return File.Exists(path) && new FileInfo(path).Length > 0;
        }

        /// <summary>
        /// Creates (or overwrites) the file; what is written goes straight through to the disk.
        /// </summary>
        public virtual FileStream CreateWriteThrough(string path)
        {
            // FileShare.None keeps other openers out until the returned stream is disposed, which
            // is the caller's job.
            return new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.WriteThrough);
        }

        /// <summary>
        /// Copies the file over the destination, writing straight through to the disk.
        /// </summary>
        public virtual void CopyWriteThrough(string sourceFileName, string destinationFileName)
        {
            // The source is freshly opened, so CopyTo copies it from the first byte; the
            // destination is disposed before the source.
            using (var source = File.OpenRead(sourceFileName))
            using (var destination = CreateWriteThrough(destinationFileName))
            {
                source.CopyTo(destination);
            }
        }

        public virtual bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }

        public virtual DateTime GetLastWriteTime(string path)
        {
            return File.GetLastWriteTime(path);
        }

        public virtual void Move(string sourceFileName, string destinationFileName)
        {
            //Handle the scenario where we're trying to move a file to itself
            if (sourceFileName == destinationFileName)
            {
                return;
            }

            //Overwrite an existing destination file
            if (File.Exists(destinationFileName))
            {
                File.Delete(destinationFileName);
            }

            File.Move(sourceFileName, destinationFileName);
        }

        /// <summary>
        /// Uses the same steps and rules as Move.
        /// </summary>
        public virtual void RenameFile(string currentFilePath, string newFilePath)
        {
            //Handle the scenario where we're trying to rename a file to itself
            if (currentFilePath == newFilePath)
            {
                return;
            }

            //Overwrite an existing destination file
            if (File.Exists(newFilePath))
            {
                File.Delete(newFilePath);
            }

            File.Move(currentFilePath, newFilePath);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public FileStream Open(string filePath, FileMode fileMode)
        {
            // Without a FileAccess argument, File.Open opens for read and write with no sharing.
            return File.Open(filePath, fileMode);
        }

        public virtual Stream Open(string path, FileMode mode, FileAccess fileAccess)
        {
            // FileShare.Read lets others read the file, but not write it, while this stream is
            // open.
            return File.Open(path, mode, fileAccess, FileShare.Read);
        }

        public virtual long GetFileSize(string path)
        {
            // FileInfo.Length throws if the file does not exist.
            FileInfo fileInfo = new FileInfo(path);

            return fileInfo.Length;
        }

        /// <summary>
        /// Generate a random file name.
        /// </summary>
        /// <param name="directoryPath">The directory path to save the file.</param>
        /// <param name="prefix">The prefix to the file name.</param>
        /// <param name="extension">The extension to the file name.</param>
        /// <returns>The generated file name</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public string GetRandomFileName(string directoryPath, string prefix = "", string extension = "")
        {
            var fileNameGuid = Guid.NewGuid();
            // A GUID without dashes has 32 hex characters, and only the first 19 are kept. With
            // prefix "img_" and extension ".png" the result is directoryPath\img_ followed by the
            // 19 characters and .png, so the extension must include its own dot.
            string fileName = fileNameGuid.ToString().Replace("-", string.Empty).Substring(0, 19);

           return Path.Combine(directoryPath, prefix + fileName + extension);
        }

        public virtual string WriteStreamToTemp(Stream stream, string fileName)
        {
            // GetTempFileName creates an empty file with a .tmp extension on disk.
            string tempFileNameCreated = Path.GetTempFileName();

            // Using the Tempfilename loses the extension, if the extension of the original file object is know, 
            // then we need to transfer it on to the temp file
            if (!string.IsNullOrEmpty(fileName))
            {
                // The empty file is removed and its path reused with the caller's extension. For
                // example, tmpAB12.tmp with fileName report.pdf becomes tmpAB12.pdf in the same
                // temp folder.
                Delete(tempFileNameCreated);

                tempFileNameCreated = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(tempFileNameCreated), Path.GetFileNameWithoutExtension(tempFileNameCreated)), Path.GetExtension(fileName));
            }

            WriteStreamToTempFile(tempFileNameCreated, stream);

            return tempFileNameCreated;
        }

        private void WriteStreamToTempFile(string tempFileNameCreated, Stream stream)
        {
            // FileMode.Create overwrites any file already at this path.
            using (FileStream outputFileStream = new FileStream(tempFileNameCreated, FileMode.Create))
            {
                CopyStream(stream, outputFileStream);
            }
        }

        public virtual void CopyStream(Stream sourceStream, Stream targetStream)
        {
            Assert.IsNotNull(sourceStream);

            // Rewinding means a stream that was already read to its end still copies in full. A
            // non-seekable stream copies from wherever it currently is.
            ResetStreamPosition(sourceStream);

            Assert.IsNotNull(targetStream);

            byte[] streamBuffer = new byte[4096];

            int bytesRead;
            while (true)
            {
                // Read returns 0 at the end of the stream, and a chunk can be shorter than 4096
                // bytes, so only bytesRead bytes are written.
                bytesRead = sourceStream.Read(streamBuffer, 0, 4096);
                if (bytesRead <= 0)
                {
                    break;
                }

                targetStream.Write(streamBuffer, 0, bytesRead);
            }
        }

        protected virtual void ResetStreamPosition(Stream stream)
        {
            Assert.IsNotNull(stream);
            // Non-seekable streams are left alone, because setting Position on them would throw.
            if (stream.CanSeek)
            {
                if (stream.Position != 0)
                {
                    stream.Position = 0;
                }
            }
        }

        public virtual int GetFileCount(string directoryPath)
        {
            if (!DirectoryExists(directoryPath))
            {
                // A missing directory yields 0 here, but GetFiles and GetDirectories return null
                // for it, so their callers must check for null.
                return 0;
            }

            // Only files directly in the folder are counted, not those in subfolders.
            return Directory.GetFiles(directoryPath).Length;
        }

        public virtual FileInfo[] GetFiles(string directoryPath)
        {
            if (!DirectoryExists(directoryPath))
            {
                return null;
            }

            var directory = new DirectoryInfo(directoryPath);
            return directory.GetFiles();
        }

        public virtual string[] GetDirectories(string directoryPath, string searchPattern = "*")
        {
            if (!DirectoryExists(directoryPath))
            {
                return null;
            }

            // The default "*" matches every immediate subfolder, and full paths are returned.
            return Directory.GetDirectories(directoryPath, searchPattern);
        }
    }
}
