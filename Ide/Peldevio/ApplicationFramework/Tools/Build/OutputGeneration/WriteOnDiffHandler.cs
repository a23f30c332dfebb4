using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Build.OutputGeneration
{
    /// <summary>
    /// A disposable class that handles the file move in case two files are different.
    /// </summary>
    internal sealed class WriteOnDiffHandler : IDisposable
    {
        private const string tempPostFix = ".tmp";

        private readonly string originalFilePath;

        private readonly string temporaryFilePath;

        private bool isMovedInDispose;

        internal WriteOnDiffHandler(string OriginalFilePath)
        {
            if (string.IsNullOrWhiteSpace(OriginalFilePath))
            {
                throw new ArgumentNullException("Source path cannot be null.");
            }

            this.originalFilePath = OriginalFilePath;
            // The temporary file sits next to the original with ".tmp" appended, so the caller
            // writes to TempFilePath and Dispose then decides whether the original gets replaced.
            this.temporaryFilePath = OriginalFilePath + tempPostFix;
        }

        public void Dispose()
        {
            PerformMoveIfNeeded();
        }

        /// <summary>
        /// Gets the temporary file path of the temp file.
        /// </summary>
        /// <value>
        /// The temporary file path.
        /// </value>
        public string TempFilePath
        {
            get { return this.temporaryFilePath; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance  is moved in dispose.
        /// This can be used to find if the object has done anything
        /// while disposing.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is moved in dispose; otherwise, <c>false</c>.
        /// </value>
        public bool IsMovedInDispose
        {
            get { return this.isMovedInDispose; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is disposable; otherwise, <c>false</c>.
        /// </value>
        private bool IsDisposable
        {
            get
            {
                // With nothing written to the temporary path, Dispose does nothing and the
                // original stays as it was.
                if (!string.IsNullOrWhiteSpace(this.originalFilePath) && !string.IsNullOrWhiteSpace(this.temporaryFilePath))
                {
                    return File.Exists(this.temporaryFilePath);
                }

                return false;
            }
        }

        /// <summary>
        /// Creates a new <see cref="WriteOnDiffHandler"/> instance.
        /// </summary>
        /// <param name="originalFilePath">The original file path.</param>
        /// <returns>The new handler.</returns>
        public static WriteOnDiffHandler Create(string originalFilePath)
        {
            return new WriteOnDiffHandler(originalFilePath);
        }

        private void PerformMoveIfNeeded()
        {
            if (!this.IsDisposable)
            {
                return;
            }

            bool fileExists = File.Exists(this.originalFilePath);
            if (fileExists)
            {
                // Identical content means the new output is dropped, so the original file's
                // timestamp stays the same and later steps do not see a change.
                if (AreSimilar(this.temporaryFilePath, this.originalFilePath))
                {
                    File.Delete(this.temporaryFilePath);
                    return;
                }
            }

            if (fileExists)
            {
                // File.Move throws if the destination exists, so the differing original has to be
                // deleted first.
                File.Delete(this.originalFilePath);
            }

            File.Move(this.temporaryFilePath, this.originalFilePath);
            // Set only when the original was actually replaced or newly created.
            this.isMovedInDispose = true;
        }

        private bool AreSimilar(string newFilePath, string originalFilePath)
        {
            // Checking the size first avoids reading both files whenever their lengths already
            // differ.
            if (OutputFileComparer.AreSizesIdentical(newFilePath, originalFilePath))
            {
                return OutputFileComparer.ContentsAreIdentical(newFilePath, originalFilePath);
            }

            return false;
        }
    }
}
