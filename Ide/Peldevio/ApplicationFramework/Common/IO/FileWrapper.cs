namespace Peldevio.ApplicationFramework.Common.IO
{
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Text;

    /// <summary>
    /// System.IO.File wrapper.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class FileWrapper : IFileWrapper
    {
        void IFileWrapper.WriteAllText(string path, string contents)
        {
            // Always writes UTF-8, which in .NET writes a byte order mark here; replaces an
            // existing file.
            File.WriteAllText(path, contents, Encoding.UTF8);
        }

        string IFileWrapper.ReadAllText(string file)
        {
            // Encoding is detected from a byte order mark, with UTF-8 used otherwise.
            return File.ReadAllText(file);
        }

        bool IFileWrapper.Exists(string file)
        {
            return File.Exists(file);
        }

        void IFileWrapper.Delete(string file)
        {
            File.Delete(file);
        }

        StreamReader IFileWrapper.OpenText(string file)
        {
            return File.OpenText(file);
        }

        Stream IFileWrapper.OpenRead(string file)
        {
            return File.OpenRead(file);
        }

        Stream IFileWrapper.OpenWrite(string file)
        {
            // Does not truncate: writing fewer bytes than the existing file leaves the old tail in
            // place.
            return File.OpenWrite(file);
        }

        string[] IFileWrapper.ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        void IFileWrapper.Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="path">The file name or .</param>
        public void Delete(string path)
        {
            // Deleting a file that does not exist raises no error.
            System.IO.File.Delete(path);
        }

        /// <summary>
        /// Creates a new file, writes the specified byte array to the file, and then closes the file. If the target file already exists, it is overwritten.
        /// </summary>
        /// <param name="path">The file to write to.</param>
        /// <param name="bytes">The bytes to write to the file.</param>
        public void WriteAllBytes(string path, byte[] bytes)
        {
            System.IO.File.WriteAllBytes(path, bytes);
        }

        Stream IFileWrapper.Create(string file)
        {
            return File.Create(file);
        }
    }
}
