/*
 * Resolves file names, lists app-data files by pattern, gives the import template folder, and
 * loads or saves user settings by type or name.
 */
using System.IO;

namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface IFileSettingsService
  {
    string FileName(string fileName);
    FileInfo[] GetAppDataFiles(string searchPattern);
    string ImportTemplateFolder();
    T LoadUserSettings<T>() where T : class, new();
    object LoadUserSettings(string settingsName);
    void SaveUserSettings(object obj);
    void SaveUserSettings(object obj, string settingsName);
  }
}
