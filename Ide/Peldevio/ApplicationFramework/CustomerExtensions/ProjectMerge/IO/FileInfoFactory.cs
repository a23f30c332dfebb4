/*
 * Turns paths into FileInfo objects whose subtype suits the path, and exposes this only through
 * explicit IFileInfoFactory members.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
  [Export(typeof(IFileInfoFactory))]
  public class FileInfoFactory : IFileInfoFactory
  {
    FileInfo IFileInfoFactory.CreateFileInfo(string s)
    {
      return CreateFileInfo(s);
    }

    T IFileInfoFactory.CreateFileInfo<T>(string s)
    {
      return CreateFileInfo<T>(s);
    }

    bool IFileInfoFactory.Exists(string s)
    {
      return File.Exists(s);
    }

    FileInfo IFileInfoFactory.CreateFileInfo(FileInfo s, string extension)
    {
      // Always returns a plain FileInfo, whatever the new extension.
      return new FileInfo(System.IO.Path.ChangeExtension(s.Path, extension));
    }

    private FileInfo CreateFileInfo(string s)
    {
      var extension = System.IO.Path.GetExtension(s);
      // The checks run in this order, and extension matching is case-sensitive, so .XML falls
      // through to a plain FileInfo.
      return IsDirectory(s) ? new DefaultFileInfo(s) :
        extension == System.IO.Path.GetExtension(MultiLanguageSerializer.GetFileNameFormat<ResourceItem>()) ? new LanguageFileInfo(s) :
        FileInfo.XmlBasedExtensions.Contains(extension) ? new XmlFileInfo(s) :
        new FileInfo(s);
    }

    private T CreateFileInfo<T>(string s) where T : FileInfo
    {
      // Throws InvalidCastException when the chosen subtype is not T.
      return (T)CreateFileInfo(s);
    }


    private bool IsDirectory(string s)
    {
      // A path that does not exist counts as a folder only when it has no extension: C:\p\Devices
      // does, C:\p\a.x4g does not.
      try {return ((File.GetAttributes(s) & FileAttributes.Directory) == FileAttributes.Directory);}
      catch (FileNotFoundException) { return !System.IO.Path.HasExtension(s); }
      catch (DirectoryNotFoundException) { return !System.IO.Path.HasExtension(s); }
    }
  }
}
