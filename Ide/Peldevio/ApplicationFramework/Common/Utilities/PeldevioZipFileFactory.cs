/*
 * Hands out IZipFileArchive instances backed by PeldevioZipFile, either opening a path or first
 * deleting whatever file is there. All methods are virtual, and the creation paths call
 * GetZipFile, so a subclass overriding GetZipFile changes what both opening and creating return.
 */
using System.IO;
using System.Security.Permissions;
using Peldevio.ApplicationFramework.Interfaces;


namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// PeldevioZipFileFactory
    /// </summary>
    public class PeldevioZipFileFactory : IPeldevioZipFileFactory
    {
        /// <summary>
        /// GetZipFile
        /// </summary>
        public virtual IZipFileArchive GetZipFile(string zipFilePath)
        {
            return new PeldevioZipFile(zipFilePath);
        }

        /// <summary>
        /// GetZipFile
        /// </summary>
        public virtual IZipFileArchive GetZipFile(string zipFilePath, string password)
        {
            return new PeldevioZipFile(zipFilePath, password);
        }

        ///<summary>
        ///CreateZipFile
        ///</summary>
        public virtual IZipFileArchive CreateZipFile(string zipFilePath, string password)
        {
            // An existing file at the path is deleted before the archive object is built for it.
            if (File.Exists(zipFilePath))
            {
                File.Delete(zipFilePath);
            }
            // Goes through the virtual GetZipFile, so an override also applies to creation.
            return GetZipFile(zipFilePath, password);
        }

        ///<summary>
        ///CreateZipFile
        ///</summary>
        public virtual IZipFileArchive CreateZipFile(string zipFilePath)
        {
            // Passes string.Empty as the password, so the delete step above still runs.
            return CreateZipFile(zipFilePath, string.Empty);
        }        
    }
}
