/*
 * Checks a project directory tree for path length and turns the outcome into an error text.
 * Validate calls IsValid, which walks every file and folder below the directory through an
 * IFilesProvider and measures the longest full path. The private FilesProvider enumerates the real
 * disk, while the internal constructor lets another provider be supplied.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Class to check that the paths of the project files are not too long. 
    /// </summary>
    internal class LongFilePathsValidator : ILongFilePathsValidator
    {
        private readonly IFilesProvider filesProvider;

        public LongFilePathsValidator()
            : this(new FilesProvider())
        {
        }

        internal LongFilePathsValidator(IFilesProvider filesProvider)
        {
            this.filesProvider = filesProvider;
        }

        /// <summary>
        /// Validator of long file paths. 
        /// </summary>
        /// <param name="directory">Address on the disk.</param>
        /// <param name="error">Message - if an error.</param>
        /// <returns>true-if success.</returns>
        public bool Validate(string directory, out string error)
        {
            // maxLength is the number of characters found beyond the directory path. A value of 0
            // means no figure is available, and then only the base message is shown.
            int maxLength;
            bool isValid = IsValid(directory, out maxLength);

            if (!isValid)
            {
                error = TextsIde.ProjectTooDeep;
                if (maxLength > 0)
                {
                    error = error + Environment.NewLine + string.Format(TextsIde.DecreasePath, maxLength);
                }
            }
            else
            {
                error = null;
            }

            return isValid;
        }

        private bool IsValid(string path, out int maxLength)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            int longestPathLength = 0;

            try
            {
                // Entries are enumerated lazily, so a PathTooLongException surfaces inside this
                // loop and is caught below.
                foreach (string name in this.filesProvider.GetFiles(path))
                {
                    if (name.Length > longestPathLength)
                    {
                        longestPathLength = name.Length;
                    }
                }

                // The result is invalid whenever the enumeration yields any entry; only an empty
                // enumeration counts as valid. For example, a path of C:\p (4 characters) with a
                // longest entry of C:\p\a\b.txt (12 characters) gives a maxLength of 8.
                if (longestPathLength > 0)
                {
                    maxLength = longestPathLength - path.Length;
                    return false;
                }
            }
            catch (PathTooLongException)
            {
                // No length is known here, so Validate shows only ProjectTooDeep.
                maxLength = 0;
                return false;
            }

            maxLength = 0;
            return true;
        }

        private class FilesProvider : IFilesProvider
        {
            public IEnumerable<string> GetFiles(string directory)
            {
                // Returns files and folders at every depth; with EnumerateFileSystemEntries the
                // pattern *.* also matches names without an extension.
                return Directory.EnumerateFileSystemEntries(directory, "*.*", SearchOption.AllDirectories);
            }
        }
    }
}
