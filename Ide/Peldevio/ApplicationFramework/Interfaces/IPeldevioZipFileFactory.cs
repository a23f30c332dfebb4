namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Opens and creates ZIP archives.
    /// </summary>
    public interface IPeldevioZipFileFactory
    {
        IZipFileArchive GetZipFile(string zipFilePath);

        IZipFileArchive GetZipFile(string zipFilePath, string password);

        /// <summary>
        /// Creates an empty archive, replacing any file at the path.
        /// </summary>
        IZipFileArchive CreateZipFile(string zipFilePath, string password);

        IZipFileArchive CreateZipFile(string zipFilePath);
    }
}
