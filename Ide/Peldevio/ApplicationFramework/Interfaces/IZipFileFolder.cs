using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The ZipFileFolder enables adding files to a folder 
    /// </summary>
    /// <remarks>
    /// Files that are added to the parent folder must not contain a path!
    /// The folder structure is specified when adding a folder with the
    /// CreateFolder method.
    /// </remarks>
    public interface IZipFileFolder
    {
        /// <summary>
        /// Adds the files of a folder, under the folder's name.
        /// </summary>
        void AddFiles(string sourceFolder);

        /// <summary>
        /// Adds the files of a folder to the root of the ZIP file.
        /// </summary>
        void AddAllFilesInRoot(string sourceFolder);

        /// <summary>
        /// Adds one file.
        /// </summary>
        void AddFile(string filePath);

        /// <summary>
        /// Writes the ZIP file.
        /// </summary>
        void SaveZipFile();

        /// <summary>
        /// Adds an image to the ZIP file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="filename">The filename.</param>
        void AddImageToZip(Stream stream, string filename);

        /// <summary>
        /// Adds an image to the ZIP file.
        /// </summary>
        /// <param name="thumbnail">The thumbnail.</param>
        /// <param name="thumbnailFileName">Name of the thumbnail file.</param>
        void AddImageToZip(BitmapSource thumbnail, string thumbnailFileName);

        /// <summary>
        /// Saves a specified data string to the ZIP package.
        /// </summary>
        /// <param name="data">The data string to be saved.</param>
        /// <param name="fileName">Name of the file, with which to save the data in the ZIP file. Can not contain an entire path, but a file name with extension.</param>
        void AddText(string data, string fileName);

        /// <summary>
        /// try to get the requested file from the Zip
        /// if there is a file TargetDB.cfgz TargetDB.cfg shall be returned
        /// </summary>
        bool TryGetStream(string fileName, out Stream stream);

        /// <summary>
        /// Adds the files to the root folder (no sub folders)
        /// </summary>
        /// <param name="filePaths">The file paths.</param>
        void AddFiles(IList<string> filePaths);

        /// <summary>
        /// Expands all files to the specified directory.
        /// </summary>
        /// <param name="destinationFolder">The destination folder.</param>
        void ExpandTo(string destinationFolder);

        /// <summary>
        /// Creates a sub folder.
        /// </summary>
        /// <remarks>
        /// This method is used to create rekursively a new sub folder
        /// </remarks>
        /// <param name="relativeName">The relative name.</param>
        /// <returns>the newly created empty sub folder</returns>
        IZipFileFolder CreateFolder(string relativeName);

        /// <summary>
        /// Gets all file paths. (not the the file extensions must not be necessarily ending with .neoz
        /// </summary>
        IEnumerable<string> GetFilePaths();
    }
}
