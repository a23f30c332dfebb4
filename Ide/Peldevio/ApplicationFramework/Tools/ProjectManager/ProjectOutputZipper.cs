namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.IO;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.Compression;

    /// <summary>
    /// Zips the contents of a project output directory.  This is 
    /// mainly necessary to isolate project files from the build
    /// process.
    /// </summary>
    internal static class ProjectOutputZipper
    {
        /// <summary>
        /// Compresses a directory into a zip file and deletes the directory.
        /// An existing zip file is moved aside first and deleted afterwards.
        /// </summary>
        /// <param name="zipPath">The new .zip file name.</param>
        /// <param name="path">The path to zip.</param>
        /// <param name="fileHelper">The <see cref="FileHelper"/> instance.</param>
        public static void CompressExcludeDataProxyLockedFile(string zipPath, string path, FileHelper fileHelper = null)
        {
            // When no helper is passed, a default FileHelper is created.
            fileHelper = fileHelper ?? new FileHelper();
            // Stays empty when no earlier zip exists; the final delete runs only when this holds a
            // moved path.
            var clonedFilePath = string.Empty;

            // The old archive is moved rather than deleted, so it is not removed until the new zip
            // has been written.
            if (fileHelper.Exists(zipPath))
            {
                // Move the existing zip file out of the way.
                clonedFilePath = MoveLockedFileToDifferentPath(zipPath, fileHelper);
            }

            // Create a zip file containing a project output.
            var projectDirInfo = new DirectoryInfo(path);
            using (var zipArchive = ZipArchive.Create(zipPath))
            {
                zipArchive.AddDirectory(path, "*.*", SearchOption.AllDirectories);
            }

            // The output directory is deleted only after the archive is closed by the using block,
            // so the zip is complete first.
            fileHelper.DeleteDirectory(path, false);

            if (!string.IsNullOrEmpty(clonedFilePath))
            {
                fileHelper.Delete(clonedFilePath);
            }
        }

        private static string MoveLockedFileToDifferentPath(string zipPath, FileHelper fileHelper)
        {
            // ".clone" is inserted before the file extension. For example, "out.zip"
            // becomes "out.clone.zip".
            var targetFilePath = Path.Combine(
                Path.GetDirectoryName(zipPath) ?? string.Empty,
                Path.GetFileNameWithoutExtension(zipPath) + ".clone" + Path.GetExtension(zipPath));
            fileHelper.Move(zipPath, targetFilePath);
            
            return targetFilePath;
        }
    }
}
