/*
 * Gives the common application data folder and the path of a named file in it.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IFileSettingsServiceIde
    {
        string CommonApplicationDataFolder { get; }
        string FileNameInCommonApplicationDataFolder(string fileName);
    }
}
