using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The IDE's own folders (the application settings tool implements it).
    /// </summary>
    public interface IFolderInfo
    {
        string AppDataFolder { get; }
        string InstalledDriverConfigFolder { get; }
        FileInfo[] GetAppDataFiles(string pattern);
    }
}
