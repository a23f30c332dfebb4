/*
 * Switches the process's current directory for an instance's lifetime: the constructor records the
 * old directory and enters the new one, and disposal or finalization switches back.
 */
using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class TemporaryCurrentDirectoryHelper : IDisposable
    {
        private readonly string oldDirectory;

        public TemporaryCurrentDirectoryHelper(string newDirectory)
        {
            this.oldDirectory = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(newDirectory);
        }

        ~TemporaryCurrentDirectoryHelper()
        {
            this.Dispose(false);
        }

        private string OldDirectory
        {
            get
            {
                return this.oldDirectory;
            }
        }

        /// <summary>
        /// Restores only if the old directory still exists. Explicit disposal also suppresses the
        /// finalizer, so the restore is not repeated.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (Directory.Exists(this.OldDirectory))
            {
                Directory.SetCurrentDirectory(this.OldDirectory);
            }
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }
    }
}
