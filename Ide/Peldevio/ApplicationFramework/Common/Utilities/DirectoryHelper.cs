/*
 * Wraps System.IO directory calls in mostly virtual instance methods, so a subclass can replace
 * the file system access, and adds path comparison and recursive copying. IsSubFolder and AreSame
 * both pass their inputs through NormalizePath and compare the results ordinally, ignoring case.
 * ContainsAnyFiles goes through the virtual EnumerateFiles, so an override of that method changes
 * its result too. Copy is static and recurses through the source tree, returning the number of
 * files it copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class DirectoryHelper
    {
        /// <summary>
        /// The pattern "*" matches every file name and is used only by GetFiles(path, recursive).
        /// </summary>
        private const string AllFiles = "*";

        public virtual bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public virtual string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public virtual string[] GetFiles(string path)
        {
            return GetFiles(path, false);
        }

        public virtual string[] GetFiles(string path, bool recursive)
        {
            SearchOption searchOption = SearchOption.TopDirectoryOnly;
            if (recursive)
            {
                searchOption = SearchOption.AllDirectories;
            }

            return Directory.GetFiles(path, AllFiles, searchOption);
        }

        public virtual string[] GetFiles(string path, string searchPattern)
        {
            return Directory.GetFiles(path, searchPattern);
        }

        public virtual string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.GetFiles(path, searchPattern, searchOption);
        }

        /// <summary>
        /// The whole tree is read into an array before filtering, and each IsReadOnly value comes
        /// from the FileInfo snapshot taken at that time.
        /// </summary>
        public virtual IEnumerable<FileInfo> GetReadOnlyFiles(string path)
        {
            var directoryInfo = new DirectoryInfo(path);
            var files = directoryInfo.GetFiles("*.*", SearchOption.AllDirectories);
            return files.Where(x => x.IsReadOnly);
        }

        public virtual DirectoryInfo CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path);
        }

        public virtual void Move(string sourceDirectoryName, string destinationDirectoryName)
        {
            Directory.Move(sourceDirectoryName, destinationDirectoryName);
        }

        /// <summary>
        /// Deletes recursively, removing all contents, and throws if the folder does not exist;
        /// DeleteIfExists checks first instead.
        /// </summary>
        public virtual void Delete(string folderPath)
        {
            Directory.Delete(folderPath, true);
        }

        public virtual void DeleteIfExists(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                Directory.Delete(folderPath, true);
            }
        }

        /// <summary>
        /// A missing folder gives false, and a tree holding only empty subfolders also gives false.
        /// Any stops at the first file found.
        /// </summary>
        public bool ContainsAnyFiles(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                return false;
            }
            return EnumerateFiles(folderPath, "*.*", SearchOption.AllDirectories).Any();
        }

        public virtual IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        {
            return Directory.EnumerateFiles(path, searchPattern, searchOption);
        }

        /// <summary>
        /// Indexing at rootFolder.Length is in range because a string that starts with rootFolder
        /// and is not equal to it is longer. Example: "C:\" trims to "C", and for "C:\x" the
        /// character at index 1 is ':', so the volume separator check makes it a subfolder of the
        /// drive root.
        /// </summary>
        public bool IsSubFolder(string rootFolder, string potentialSubFolder)
        {
            if (string.IsNullOrEmpty(rootFolder) || string.IsNullOrEmpty(potentialSubFolder))
            {
                return false;
            }

            rootFolder = NormalizePath(rootFolder);
            potentialSubFolder = NormalizePath(potentialSubFolder);

            // The prefix must end at a separator boundary: "C:\ab" is not a subfolder of "C:\a". An
            // equal path after normalization is excluded.
            return potentialSubFolder.StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase) &&
                   !rootFolder.Equals(potentialSubFolder, StringComparison.OrdinalIgnoreCase) &&
                   (potentialSubFolder[rootFolder.Length] == Path.DirectorySeparatorChar ||
                    potentialSubFolder[rootFolder.Length] == Path.VolumeSeparatorChar);
        }

        /// <summary>
        /// Example: "C:\a\" and "c:/a" both normalize to "C:\a" and "c:\a", which are equal when
        /// case is ignored.
        /// </summary>
        public bool AreSame(string firstFolder, string secondFolder)
        {
            if (string.IsNullOrEmpty(firstFolder) || string.IsNullOrEmpty(secondFolder))
            {
                return false;
            }

            firstFolder = NormalizePath(firstFolder);
            secondFolder = NormalizePath(secondFolder);

            return firstFolder.Equals(secondFolder, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Variables are expanded before the rooted check, so "%X%\dir" can become rooted. Relative
        /// paths are resolved against the current directory.
        /// </summary>
        private static string NormalizePath(string path)
        {
            path = Environment.ExpandEnvironmentVariables(path);
            if (!Path.IsPathRooted(path))
            {
                path = Path.GetFullPath(path);
            }
            path = TrimPath(path);
            var normalizedPath = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            return normalizedPath;
        }

        private static string TrimPath(string path)
        {
            // Trailing spaces and the volume separator are removed as well, so "C:\" becomes "C".
            var trimmedPath = path.TrimEnd(Path.VolumeSeparatorChar, Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, ' ');
            return trimmedPath;
        }

        /// <summary>
        /// Returns the number of files copied at all depths, or -1 when source and target are the
        /// same directory.
        /// </summary>
        public static int Copy(string sourceDirectory, string targetDirectory, bool clearReadOnlyAttribute = false)
        {
            var diSource = new DirectoryInfo(sourceDirectory);
            var diTarget = new DirectoryInfo(targetDirectory);

            return Copy(diSource, diTarget, clearReadOnlyAttribute);
        }

        public static int Copy(DirectoryInfo sourceDirectory, DirectoryInfo targetDirectory, bool clearReadOnlyAttribute = false)
        {
            // Skip copying directory, if target and source are same.
            if (sourceDirectory.FullName.ToLower().Equals(targetDirectory.FullName.ToLower()))
            {
                // -1 separates this case from an empty source, which returns 0.
                return -1;
            }

            int numberOfFiles = 0;
            // Does nothing if the target already exists.
            Directory.CreateDirectory(targetDirectory.FullName);

            // Copy each file into the new directory.
            foreach (FileInfo fi in sourceDirectory.GetFiles())
            {
                numberOfFiles++;
                var newFilePath = Path.Combine(targetDirectory.FullName, fi.Name);
                // An existing file with the same name in the target is overwritten.
                fi.CopyTo(newFilePath, true);
                if (clearReadOnlyAttribute)
                {
                    // Setting IsReadOnly on a FileInfo changes the attribute on disk at once. This
                    // clears the read-only flag that the copy took over from the source file.
                    var fiTarget = new FileInfo(newFilePath)
                    {
                        IsReadOnly = false
                    };
                    fiTarget.Refresh();
                }
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in sourceDirectory.GetDirectories())
            {
                // Succeeds when the subdirectory already exists.
                DirectoryInfo nextTargetSubDir =
                    targetDirectory.CreateSubdirectory(diSourceSubDir.Name);
                // The count from each subdirectory is added in, so the total covers every level of
                // the tree.
                numberOfFiles += Copy(diSourceSubDir, nextTargetSubDir, clearReadOnlyAttribute);
            }

            return numberOfFiles;
        }

        // The project folders the OPC manifest is written into; no code shows their names, so each is its own name.
        public const string UserlandFolderName = "UserlandFolderName";
        public const string RuntimeDataFolderName = "RuntimeDataFolderName";
    }
}
