/*
 * Marks a path as a folder: saving creates an empty folder of that name under the target and
 * copies no contents.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

internal class DefaultFileInfo : FileInfo
{
  public DefaultFileInfo(string path) : base(path) { }

  public override void SaveAt(string s)
  {
    string directoryPath = System.IO.Path.Combine(s, FileName);
    if (!System.IO.Directory.Exists(directoryPath))
      System.IO.Directory.CreateDirectory(directoryPath);
  }
}
