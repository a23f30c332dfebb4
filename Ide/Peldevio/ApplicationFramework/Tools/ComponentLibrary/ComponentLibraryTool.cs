/*
 * Sets up the component library tool. During initialization it can copy user component files from
 * the previous product's public documents into the current ones, and then it creates the component
 * library tool window. The copy runs only when ImportProductSettings reports a request. It
 * collects the writable matching files under the old folder and copies each one to the same
 * relative place under the new root without overwriting. It then reports to ImportProductSettings
 * how many files were copied, or zero when nothing could be scanned. Feature access and three
 * services are registered through the ToolBaseIde overrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Features;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model;
using Peldevio.ApplicationFramework.Controls.ComponentLibrary.View;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Settings;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.ComponentLibrary
{
  [Core.Api.DI.PeldevioTool]
  public class ComponentLibraryTool : ToolBaseIde
  {
    #region Fields

    private static readonly ILog s_log = LogManager.GetLogger(typeof(ComponentLibraryTool));

    #endregion

    #region Properties

    #region Private

    /// <summary>
    /// Target root for imported files, made from the current public documents path and the
    /// repository file name from AppData. The source root is made from the previous path and the
    /// library folder name, and CopyFilesToUsersPublicDocumentsFolder maps the source root onto
    /// this one.
    /// </summary>
    internal static string NewUserDocumentsPath => Path.Combine(ImportProductSettings.Instance.CurrentPublicDocumentsPath,
      AppData.ComponentLibraryRepositoryFile);

    private string PreviousUserDocumentsPath => Path.Combine(ImportProductSettings.Instance.PreviousPublicDocumentsPath,
      AppData.ComponentLibraryFolder);

    #endregion

    #endregion

    #region Constructors and Destructors

    public ComponentLibraryTool()
    {
      // The same Name is passed as the window id when the tool window is created in Init.
      Name = AppData.ComponentLibraryId;
    }

    #endregion

    #region Methods

    #region Public

    protected override void Init()
    {
      base.Init();
      // Runs during Init, before the tool window is created, and returns at once unless an import
      // was requested.
      ImportSelectedComponents();
      
      var windowService = GetService<IWindowServiceIde>();
      // The control is passed as a factory, so building it is left to the window service.
      windowService.CreateToolWindow(() => new ComponentLibraryControl(), Name, TextsIde.ComponentLibrary, AppData.ToolForRibbonControl, true);
    }

    protected override void RegisterFeatureAccess()
    {
      base.RegisterFeatureAccess();
      RegisterFeatureAccess(new HidePrefixedComponentFeature(false));
    }

    protected override void RegisterServices()
    {
      base.RegisterServices();
      // Factories are registered instead of instances, so none of the three services is built
      // during registration.
      RegisterServiceLazy<IComponentInfoFactory>(() => new ComponentInfoFactory());
      RegisterServiceLazy<IComponentRepository>(() => new ComponentRepository());
      RegisterServiceLazy<IComponentLibraryServiceIde>(() => new ComponentLibraryServiceIde());
    }

    #endregion

    #region Private

    /// <summary>
    /// Imports all user library components that the user selected via the UI
    /// </summary>
    private void ImportSelectedComponents()
    {
      if (!ImportProductSettings.Instance.IsImportRequested)
      {
        return;
      }

      // Zero is still reported when there is no previous path or its folder is missing, so every
      // requested import records a result for the component library.
      if (string.IsNullOrEmpty(ImportProductSettings.Instance.PreviousPublicDocumentsPath) ||
        !Directory.Exists(PreviousUserDocumentsPath))
      {
        ImportProductSettings.Instance.ReportImportedItem(ImportProductItem.ComponentLibrary, 0);
        return;
      }

      IEnumerable<string> userLibraryDirectoryFiles;
      try
      {
        // Searches the whole tree below the old folder and keeps only files that are not
        // read-only. ToList forces the enumeration to run inside the try, so a failure while
        // listing files or reading their attributes is caught here rather than during copying.
        userLibraryDirectoryFiles = Directory.GetFiles(PreviousUserDocumentsPath, AppData.FilePattern, SearchOption.AllDirectories)
          .Select(x => new { path = x, fi = new FileInfo(x) })
          .Where(x => x.fi.IsReadOnly == false)
          .Select(x => x.path)
          .ToList();
      }
      catch (Exception ex)
      {
        s_log.Error(Errors.Error_ImportUserLibraryFromPreviousVersion, ex);
        ImportProductSettings.Instance.ReportImportedItem(ImportProductItem.ComponentLibrary, 0);
        return;
      }

      CopyFilesToUsersPublicDocumentsFolder(userLibraryDirectoryFiles);
    }

    /// <summary>
    /// Copies all user library components the user selected via the UI
    /// </summary>
    private void CopyFilesToUsersPublicDocumentsFolder(IEnumerable<string> userLibraryDirectoryFiles)
    {
      int numberOfImportedComponents = 0;
      foreach (string path in userLibraryDirectoryFiles)
      {
        try
        {
          // String replacement moves the file onto the new root. For example, old root C:\Old\Lib,
          // new root C:\New\Repo and file C:\Old\Lib\Sub\A.x give C:\New\Repo\Sub\A.x. Every
          // occurrence of the old root text is replaced.
          string newDir = path.Replace(PreviousUserDocumentsPath, NewUserDocumentsPath);
          bool fileDidNotExist = WriteToNewPath(path, newDir);

          // Only files that were actually copied are counted; files that already exist at the
          // target are skipped and not counted.
          if (fileDidNotExist)
          {
            numberOfImportedComponents++;
          }
        }
        catch (Exception ex)
        {
          // A failure on one file is logged and the loop moves on to the next file, so one bad
          // file does not stop the import.
          string msg = $"Component file '{path}' could not be imported.";
          s_log.ErrorFormat(msg, ex);
        }
        s_log.InfoFormat("Imported component file '{0}' could not be imported.", path);
      }
      // The total is reported once, after every file has been tried.
      ImportProductSettings.Instance.ReportImportedItem(ImportProductItem.ComponentLibrary, numberOfImportedComponents);
    }

    private static bool WriteToNewPath(string oldPath, string newPath)
    {
      // Creates any missing part of the target folder tree before copying. Returns whether the
      // file was copied; it returns false when a file already exists at the target, and that file
      // is never overwritten.
      string newDir = Path.GetDirectoryName(newPath);
      if (!Directory.Exists(newDir))
      {
        Directory.CreateDirectory(newDir);
      }

      if (File.Exists(newPath))
      {
        s_log.WarnFormat("Component file '{0}' was ignored because it already exists", newPath);
        return false;
      }
      File.Copy(oldPath, newPath);
      return true;
    }

    #endregion

    #endregion
  }
}
