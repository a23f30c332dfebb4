/*
 * Declares the compressed file extension, its filter string, and a ZIP file name for a destination
 * folder and project name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IZipFileExtensionService
    {
        string GetZipFileName(string destinationFolder, string projectName);
        string CompressedFileExtension { get; }
        string CompressedFilesFilter { get; }
    }
}
