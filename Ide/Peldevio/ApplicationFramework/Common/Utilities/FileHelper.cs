using System;
using System.IO;
using System.Text;
using Core.Utilities.IO;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Class for common file IO handling functionality.
    /// </summary>
    public class FileHelper : FileHelperCF
    {
        /// <summary>
        /// The delay between retries.
        /// </summary>
        private const int RetryDelayInMs = 100;


        /// <summary>
        /// Open the file, read the contents, and close it.
        /// </summary>
        /// <param name="path">File to read</param>
        /// <returns>Contents of file</returns>
        public virtual string ReadAllText(string path)
        {
	          return File.ReadAllText(path);
        }

        /// <summary>
        /// Read the contents of the file and close it.
        /// This function will retry up to tryCount times, at a set interval, when input/output issues occur.
        /// </summary>
        /// <param name="path">File to read</param>
        /// <param name="tryCount">The number of times to attempt to read the file</param>
        /// <returns>Contents of file, empty if no file is present.</returns>
        public string TryReadAllText(string path, int tryCount)
        {
            // Stays empty when the file does not exist, so a missing file yields an empty string
            // rather than an exception.
            var contents = string.Empty;
            // Only one pass ever runs, since the break below always ends it. tryCount of zero or
            // less skips the read and returns empty.
            while (tryCount > 0)
            {
                if (File.Exists(path))
                {
                    // Each failed attempt uses up one try. With tryCount 3 the file is read at
                    // most three times, with two 100 ms waits between them, about 200 ms in all.
                    do
                    {
                        try
                        {
                            contents = ReadAllText(path);
                            break;
                        }
                        catch (IOException)
                        {
                            // On the last allowed attempt the IOException is rethrown rather than
                            // swallowed, so the caller sees the final failure.
                            if (tryCount <= 1)
                            {
                                throw;
                            }

                            // Only IOException is retried. Other exceptions, such as access
                            // denied, pass straight out on the first attempt.
                            System.Threading.Thread.Sleep(RetryDelayInMs);
                        }
                    } while (--tryCount > 0);
                }

                // Leaves the outer loop whether or not the file existed, because the inner loop
                // has already used up the tries.
                break;
            }

            return contents;
        }

        /// <summary>
        /// Create a new text file if one doesn't already exist with <paramref name="path" /> as the name and open
        /// it for writing.
        /// Add <paramref name="contents" /> to the text file, making sure to first erase everything already in the file, 
        /// and then close it.
        /// Note: On .NET CF 3.5, I have seen the file odd sizes that occasionally contain null characters at the
        /// beginning of the file. This has never happened in native .NET. 
        /// (http://social.msdn.microsoft.com/Forums/en-US/netfxcompact/thread/e5f783d2-d88f-41f2-824d-acc3fe1310a5)
        /// </summary>
        /// <param name="path">File to write</param>
        /// <param name="contents">Contents to write</param>
        public virtual void WriteAllText(string path, string contents)
        {
	          File.WriteAllText(path, contents);
        }

        /// <summary>
        /// Create a new text file if one doesn't already exist with <paramref name="path" /> as the name and open
        /// it for writing.
        /// Add <paramref name="contents" /> to the text file, using <paramref name="encoding" /> to encode the text
        /// characters as they are written. Make sure to first erase everything already in the file,
        /// and then close it.
        /// </summary>
        /// <param name="path">File to write</param>
        /// <param name="contents">Contents to write</param>
        /// <param name="encoding">File encoding</param>
        public virtual void WriteAllText(string path, string contents, Encoding encoding)
        {
	          File.WriteAllText(path, contents, encoding);
        }

        /// <summary>
        /// Reads all data of a file as a byte array.
        /// </summary>
        /// <param name="filePath">The full file path of the file to be read.</param>
        /// <returns>The data from file as a byte array.</returns>
        public byte[] ReadAllBytes(string filePath)
        {
	        return File.ReadAllBytes(filePath);
        }

        /// <summary>
        /// Removes read-only attributes of the file with the specified name and then stores the modified attributes
        /// </summary>
        /// <param name="filePath">The full file name of the file to remove the read-only attribute.</param>
        public virtual void RemoveReadOnly(string filePath)
        {
            // Every failure is swallowed, including a missing file, so callers cannot tell whether
            // the flag was cleared.
            try
            {
                // Clearing the ReadOnly flag removes the read-only attribute.
                File.SetAttributes(filePath, File.GetAttributes(filePath) & ~FileAttributes.ReadOnly);
            }
            catch (Exception)
            {
                // Don't know what to do, we can't stop someone from sabotaging us
            }
        }

        /// <summary>
        ///  Forms a path string containing a file name by combining the parameters absolutePath and relativeToPath
        /// </summary>
        /// <param name="absolutePath">The absolute path</param>
        /// <param name="relativeToPath">The path which the file path receives</param>
        /// <returns>The relative path from the specified absolute path to the specified folder path</returns>
        public string GetRelativePath(string absolutePath, string relativeToPath)
        {
            string result = string.Empty;
  
            // An empty or null target gives an empty result; an empty base gives the target back
            // unchanged.
            if (string.IsNullOrEmpty(absolutePath))
            {
                return result;
            }

            if (string.IsNullOrEmpty(relativeToPath))
            {
                return absolutePath;
            }
 
            try
            {
                // Paths on different roots, such as different drives, cannot be related, so the
                // absolute path is returned as it is.
                if (!Path.GetPathRoot(absolutePath).Equals(Path.GetPathRoot(relativeToPath), StringComparison.OrdinalIgnoreCase))
                {
                    return absolutePath;
                }

                // Splitting only on DirectorySeparatorChar means paths written with the alternate
                // separator will not match part by part.
                string[] absoluteDirectories = absolutePath.Split(Path.DirectorySeparatorChar);
                string[] relativeDirectories = relativeToPath.Split(Path.DirectorySeparatorChar);

                // Get the shortest of the two paths
                int length = absoluteDirectories.Length < relativeDirectories.Length ? 
                    absoluteDirectories.Length : relativeDirectories.Length;
  
                // Use to determine where in the loop we exited
                int lastCommonRoot = -1;
                int index;

                // Find common root
                for (index = 0; index < length; index++)
                {
                    // Parts are compared ignoring case, matching case-insensitive Windows paths.
                    if (absoluteDirectories[index].Equals(relativeDirectories[index], StringComparison.OrdinalIgnoreCase))
                    {
                        lastCommonRoot = index;
                    }
                    else
                    {
                        break;
                    }
                }

                // Build up the relative path
                for (int i = relativeDirectories.Length - lastCommonRoot; i > 1; i--)
                {
                    result += ".." + Path.DirectorySeparatorChar;
                }

                // Add on the folders
                for (int i = lastCommonRoot + 1; i < absoluteDirectories.Length; i++)
                {
                    result += absoluteDirectories[i] + Path.DirectorySeparatorChar;
                }

                // Drops the separator left after the last part. When both paths are equal the
                // result stays empty.
                if (result.Length > 0)
                {
                    result = result.Substring(0, result.LastIndexOf(Path.DirectorySeparatorChar));
                }
            }
            catch
            {
                // Any failure, such as invalid path characters in GetPathRoot, falls back to the
                // unchanged absolute path.
                return absolutePath;
            }
  
            return result;
        }

        /// <summary>
        /// Returns a path, based on the absolutePath parameter, without a trailing slash
        /// </summary>
        /// <param name="directoryPath">The directory path</param>
        /// <returns>A directory path without a trailing slash</returns>
        public string GetDirectoryPathWithoutTrailingSlash(string directoryPath)
        {
            // Removes at most one trailing separator. A null argument throws.
            return directoryPath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? directoryPath.Substring(0, directoryPath.Length - 1)
                : directoryPath;
        }

        /// <summary>
        /// Read all the text from a file.
        /// </summary>
        /// <param name="path">File to read</param>
        /// <returns>All the text in the file</returns>
        public string[] ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        /// <summary>
        /// Deletes a directory.
        /// </summary>
        /// <param name="directoryPath">The directory path.</param>
        /// <param name="forceDeletionOfReadonlyAndSystemItems">If set to <c>true</c> then any read-only or system files and folders will also be deleted. By default the API send itself fails with UnauthorizedAccessException if it encounters any read-only or system files and folders.</param>
        public void DeleteDirectory(string directoryPath, bool forceDeletionOfReadonlyAndSystemItems)
        {
            if (forceDeletionOfReadonlyAndSystemItems)
            {
                try
                {
                    // A plain recursive delete is tried first; the slower attribute-clearing walk
                    // runs only if that hits an UnauthorizedAccessException.
                    DeleteDirectory(directoryPath, false);
                }
                catch (UnauthorizedAccessException)
                {
                    // Recursively go through all of the folders and files and set them to be deletable
                    Action<string> removeReadonlyAndSystemAttributes = null;
                    // The delegate is declared null first so the lambda can call itself
                    // recursively.
                    removeReadonlyAndSystemAttributes = c =>
                    {
                        var directory = new DirectoryInfo(c);

                        // Set any file system info for this level to be deletable
                        var filesInTopDirectory = directory.GetFiles();
                        for (var i = 0; i < filesInTopDirectory.Length; i++)
                        {
                            var file = filesInTopDirectory[i];
                            // Setting Normal clears read-only, system and hidden, which would
                            // otherwise block the delete.
                            file.Attributes = FileAttributes.Normal;
                            file.Delete();
                        }

                        // For each directory in the top level
                        var subDirectories = directory.GetDirectories();
                        for (var i = 0; i < subDirectories.Length; i++)
                        {
                            var subDirectoryInfo = subDirectories[i];
                            // The folder's own attributes are cleared before recursing, so its
                            // final Delete is not refused.
                            subDirectoryInfo.Attributes = FileAttributes.Normal;
                            removeReadonlyAndSystemAttributes(subDirectoryInfo.FullName);
                        }

                        // Runs last, after every file and subfolder has been removed, because
                        // Delete without recursion needs an empty folder.
                        directory.Delete();
                    };

                    removeReadonlyAndSystemAttributes(directoryPath);
                }
            }
            else
            {
                Directory.Delete(directoryPath, true);
            }
        }
    }
}
