/*
 * Represents one file in a project merge by its path, with derived name parts, a merged flag and a
 * SaveAt that copies the file into a folder and that subclasses replace. Static members give the
 * extensions the merge recognises. The brand-specific extensions are read from the service
 * container on each access, and fixed values are used when no brand service is found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
  public class FileInfo
  {
    private readonly string _path;
    private bool _hasBeenMerged;
    public FileInfo(string path)
    {
      _path = path;
    }

    public string Path
    {
      get { return _path; }
    }

    public string FileName
    {
      get { return System.IO.Path.GetFileName(Path); }
    }

    public bool HasBeenMerged
    {
      get { return _hasBeenMerged; }
      set { _hasBeenMerged = value; }
    }

    public string Extension
    {
      get { return System.IO.Path.GetExtension(Path); }
    }

    public string Directory
    {
      get { return System.IO.Path.GetDirectoryName(Path); }
    }

    /// <summary>
    /// Creates targetPath if needed and copies the file under the same name, overwriting any
    /// existing file.
    /// </summary>
    public virtual void SaveAt(string targetPath)
    {
      if (!System.IO.Directory.Exists(targetPath))
        System.IO.Directory.CreateDirectory(targetPath);

      File.Copy(Path, System.IO.Path.Combine(targetPath, FileName), true);
    }

    public override string ToString()
    {
      return Path;
    }

    public static IEnumerable<string> XmlBasedExtensions
    {
      // A new list is built on each call, so the brand extensions reflect the current brand
      // service; the factory uses this list to choose XmlFileInfo.
      get { return new List<string> { ProjectFileExtension, PeldevioFileExtension, ScreenFileExtension, ".dll", ConfigFileExtension, ".x4st" }; }
    }

    #region supported file extensions
    /// <summary>
    /// The fallback extensions below apply whenever this lookup yields null.
    /// </summary>
    private static IBrandService _brandService
    {
      get { return ServiceContainerCF.GetServiceSafe<IBrandService>(); }
    }

    public static string ProjectFileExtension
    {
      get { return _brandService != null ? _brandService.ProjectFileExtension : ".x4proj";}
    }

    public static string PeldevioFileExtension
    {
      get { return _brandService != null ? _brandService.FileExtension : ".x4"; }
    }

    public static string ScreenFileExtension
    {
      get { return _brandService != null ? _brandService.ScreenFileExtension : ".x4g"; }
    }
    #endregion

    #region more file extensions
    public static string ScriptFileExtension
    {
      // Unlike the brand-dependent extensions above, these values are fixed.
      get { return ".x4s"; }
    }

    public static string ControllerConfigFileExtension
    {
      get { return ".cfg"; }
    }

    public static string ConfigFileExtension
    {
      get { return ".xml"; }
    }
    #endregion


    /// <summary>
    /// Pairs each extension with a flag; the two backup entries format an empty string, which gives
    /// the literal suffixes _bak.x4g and _x64_bak.x4g.
    /// </summary>
    public static IEnumerable<Tuple<string,bool>> ScreenFileExtensionList
    {
      get
      {
        return new List<Tuple<string,bool>>
        {
          Tuple.Create(ScreenFileExtension,true),
          Tuple.Create(ScreenFileExtension + ".languages", false),
          Tuple.Create(string.Format("{0}_bak.x4g",""), false),
          Tuple.Create(string.Format("{0}_x64_bak.x4g",""), false),
          Tuple.Create(ProjectFileExtension, false),
          Tuple.Create(PeldevioFileExtension, true),
          Tuple.Create(ScriptFileExtension, false),
        };
      }
    }

    /// <summary>
    /// Put before an extension, it makes a search pattern matching every file of that extension.
    /// </summary>
    public const string SearcPatternAllFilesWithExtension = "*";

    /// <summary>
    /// The namespace and element of a recipe file's items, which the recipe extractor reads. No
    /// other code reads them, so each stands as its own name.
    /// </summary>
    public const string PeldevioNamespace = nameof(PeldevioNamespace);
    public const string ItemsXMLElementName = nameof(ItemsXMLElementName);
  }
}
