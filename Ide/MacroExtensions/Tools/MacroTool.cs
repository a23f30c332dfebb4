/*
 * Ties macro support into the IDE's project and build flow when the macro feature is activated.
 * Init subscribes to project-opened events, which work out the macro editor executable path next
 * to the macro model assembly. It also subscribes to save-as events, which copy the Macros folder
 * into the new project folder. At build time GetBuildFiles clears $.build and, when macro driver
 * support exists, runs the editor app on macro files, copies sources into $.build\Source and
 * deletes DLLs from Bin\Release. The macro model assembly is always returned as a referenced
 * assembly, and RuntimeTools chooses the runtime macro action tool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Feature;
using Core.Api.RuntimeControl;
using Core.Api.Utilities;
using Core.Utilities.Assertion;

namespace MacroExtensions.Tools
{
  using System.ComponentModel.Composition;
  using Core.Api.DI;
  using MacroExtensions.Feature;
  using MacroExtensions.Interfaces;
  using Peldevio.ApplicationFramework.Tools;
  using Core.Api.GlobalReference;
  using Peldevio.ApplicationFramework.Interfaces;
  using System.Reflection;
  using System.IO;
  using System.Diagnostics;
  using Core.Api.Platform;
  using Core.Api.Service;
  using System.Threading;
  using MacroExtensions.Macro;
  using Peldevio.ApplicationFramework.Interfaces.Events;
  using MacroExtensions.Model;

  /// <summary>
  /// Macro Tool
  /// </summary>
  [PeldevioTool]
  [Export(typeof(IRuntimeToolProvider))]
  public class MacroTool : ToolBaseIde, IRuntimeToolProvider
  {
    #region Fields

    private readonly ILazy<IProjectManager> projectManager;
    private readonly ILazy<IGlobalReferenceService> globalReferenceService;
    private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
    private readonly ILazy<IMacroDriverSuppport> macroDriverSupport;
    /// <summary>
    /// Set only after Init passes the feature check. Stop reads it so that it unsubscribes only
    /// handlers that Init actually attached.
    /// </summary>
    private bool macroAppAdded;
    /// <summary>
    /// Backing cache for the ProjectManager property, filled from the service container on first
    /// access. It is separate from the lazy projectManager field used for ProjectOpened.
    /// </summary>
    private IProjectManager projectManagerVar = null;
    /// <summary>
    /// Folder captured in the SavingAs handler and compared in the SavedAs handler. It is updated
    /// after each copy.
    /// </summary>
    private string previousProjectPath;

    /// <summary>
    /// Null until a project has been opened. File.Exists returns false for null, so
    /// AddMacroApplications launches nothing before then.
    /// </summary>
    private string macroEditorAppPath;
    private readonly string locationMacroModelAssembly;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroTool"/> class.
    /// </summary>
    public MacroTool()
      : this(GetServiceLazy<IProjectManager>(),
      GetServiceLazy<IGlobalReferenceService>(),
      GetServiceLazy<IFeatureSecurityServiceIde>(),
      GetServiceLazy<IMacroDriverSuppport>())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MacroTool"/> class.
    /// </summary>
    /// <param name="projectManager"></param>
    /// <param name="globalReferenceService"></param>
    /// <param name="featureSecurityServiceIde"></param>
    /// <param name="macroDriverSupport"></param>
    public MacroTool(ILazy<IProjectManager> projectManager, ILazy<IGlobalReferenceService> globalReferenceService,
                     ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde, ILazy<IMacroDriverSuppport> macroDriverSupport)
    {
      Assert.IsNotNull(projectManager);
      Assert.IsNotNull(globalReferenceService);
      Assert.IsNotNull(featureSecurityServiceIde);
      Assert.IsNotNull(macroDriverSupport);

      this.projectManager = projectManager;
      this.globalReferenceService = globalReferenceService;
      this.featureSecurityServiceIde = featureSecurityServiceIde;
      this.macroDriverSupport = macroDriverSupport;
      // The assembly containing MacroRootComponent supplies both the folder where the editor app
      // is looked for and the single referenced assembly returned for builds.
      var MacroModelAssemblyLocation = Assembly.GetAssembly(typeof(MacroRootComponent)).Location;
      locationMacroModelAssembly = MacroModelAssemblyLocation;
      this.macroAppAdded = false;
    }

    /// <summary>
    /// Registers the used servers
    /// </summary>
    protected override void RegisterFeatureAccess()
    {
      base.RegisterFeatureAccess();

      RegisterFeatureAccess(new MacroFeature());
    }

    /// <summary>
    /// Inits this instance.
    /// </summary>
    protected override void Init()
    {
      base.Init();

      if (!featureSecurityServiceIde.Value.IsActivated<MacroFeature>())
      {
        return;
      }
      this.projectManager.Value.ProjectOpened += ProjectManager_ProjectOpened;
      this.ProjectManager_Subscribe();
      this.macroAppAdded = true;
    }

    /// <summary>
    /// The path does not depend on the opened project. For example, an assembly at
    /// C:\Tools\Model.dll gives C:\Tools\MacroExtensionsMacroEditorApp.exe, recomputed on every
    /// open.
    /// </summary>
    private void ProjectManager_ProjectOpened(object sender, ProjectOpenedEventArgs args)
    { 

      string macroModelLocation = locationMacroModelAssembly;
      string FolderPath = Path.GetDirectoryName(macroModelLocation);
      macroEditorAppPath = Path.Combine(FolderPath, "MacroExtensionsMacroEditorApp.exe");
    }
    /// <summary>
    /// Stops this instance.
    /// </summary>
    protected override void Stop()
    {
      base.Stop();
      // Without this guard, Stop would detach handlers and resolve services that were never set up
      // when the feature is inactive.
      if (!this.macroAppAdded)
      {
        return;
      }
      this.projectManager.Value.ProjectOpened -= ProjectManager_ProjectOpened;
      this.ProjectManager_Unsubscribe();
    }

    #region Implementation of IRuntimeToolProvider

    /// <summary>
    /// Gets tools that must be automatically instantiated at runtime
    /// </summary>
    public IEnumerable<Type> RuntimeTools
    {
      get
      {
        // This is an iterator, so the feature check runs each time the sequence is enumerated, not
        // when the property is read. It yields nothing when the feature is inactive, otherwise
        // exactly one tool type.
        if (!featureSecurityServiceIde.Value.IsActivated<MacroFeature>())
        {
          yield break;
        }

        if (macroDriverSupport.Value.Exists())
        {
          yield return typeof(MacroActionTool);
        }
        else
        {
          yield return typeof(MacroActionEmptyTool);
        }
      }
    }

    #endregion

    #region Build helper methods
    /// <summary>
    /// Runs the editor app once per file in Project\Macros whose lowercased path contains ".macro",
    /// one file at a time. The file path is passed in quotes so folders with spaces arrive as one
    /// argument. Any exception ends the loop silently.
    /// </summary>
    private void AddMacroApplications()
    {
      string sourceDir = this.ProjectManager.Project.FolderPath + "\\Macros";
      try
      {
        if (!Directory.Exists(sourceDir))
        {
          return;
        }

        string[] fileArray = Directory.GetFiles(sourceDir);
        for (int i = 0; i < fileArray.Length; i++)
        {
          string macrofileNameLocalString = fileArray[i].ToLower();
          if (macrofileNameLocalString.Contains(".macro") && File.Exists(macroEditorAppPath) && File.Exists(macrofileNameLocalString))
          {
            Process process = Process.Start(macroEditorAppPath, "\"" + macrofileNameLocalString + "\"");
            // Waits for the editor's message loop to go idle, then a further fixed two seconds.
            // Close and Dispose release only this side's handle; they do not end the editor
            // process.
            process.WaitForInputIdle();
            Thread.Sleep(2000);
            process.Close();
            process.Dispose();
          }
        }
      }
      catch
      {

      }
    }

    /// <summary>
    /// Copies .cs and .neomacroproj files from Project\Macros into Project\$.build\Source, creating
    /// the target folder if needed. Every project file lands as CSharp.neomacroproj, so with
    /// several the last one enumerated wins.
    /// </summary>
    private void CopySourceFiles()
    {

      string sourceDir = this.ProjectManager.Project.FolderPath + "\\Macros";
      string targetDir = this.ProjectManager.Project.FolderPath + "\\$.build\\Source";
      try
      {
        if (!Directory.Exists(sourceDir))
        {
          return;
        }

        if (!Directory.Exists(targetDir))
        {
          DirectoryInfo di = Directory.CreateDirectory(targetDir);
        }

        string[] fileArray = Directory.GetFiles(sourceDir);
        for (int i = 0; i < fileArray.Length; i++)
        {
          string fileName = fileArray[i].ToLower();
          if ((fileName.Contains(".cs") || fileName.Contains(".neomacroproj")) && File.Exists(fileName))
          {
            if (fileName.Contains(".neomacroproj"))
            {
              var dstPath = targetDir + "\\CSharp.neomacroproj";
              File.Copy(fileName, dstPath, true);
              continue;
            }
            // Concatenate target source file name
            string destFileName = targetDir + fileName.Substring((fileName.LastIndexOf('\\')));
            File.Copy(fileName, destFileName, true);
          }
        }
      }
      catch
      {

      }
    }

    /// <summary>
    /// Deletes only top-level files whose lowercased path contains ".dll". Subfolders and other
    /// files are left in place, and a missing folder is a no-op.
    /// </summary>
    private void DeleteFiles(string destDir)
    {
      try
      {
        if (!Directory.Exists(destDir))
        {
          return;
        }

        string[] fileArray = Directory.GetFiles(destDir);
        for (int i = 0; i < fileArray.Length; i++)
        {
          string fileName = fileArray[i].ToLower();
          if (fileName.Contains(".dll") && File.Exists(fileName))
          {
            File.Delete(fileName);
          }
        }
      }
      catch
      {

      }
    }

    private void DeleteReleaseFiles()
    {
      DeleteFiles(this.ProjectManager.Project.FolderPath + "\\Bin\\Release");
    }

    /// <summary>
    /// Removes the whole $.build tree recursively, including Source from an earlier build.
    /// </summary>
    private void DeleteMacroBuildFolder()
    {
      try
      {
        string destDir = this.ProjectManager.Project.FolderPath + "\\$.build";
        if (Directory.Exists(destDir))
        {
          Directory.Delete(destDir, true);
        }
      }
      catch
      {

      }
    }

    /// <summary>
    /// Returns the cached manager. If the container returns null, nothing is cached and the next
    /// access asks again.
    /// </summary>
    public IProjectManager ProjectManager
    {
      get
      {
        var service = this.projectManagerVar;
        return service != (IProjectManager)null ? service : (this.projectManagerVar = ServiceContainerCF.GetService<IProjectManager>());
      }
    }

    private void ProjectManager_Subscribe()
    {
      {
        if (ProjectManager != null)
        {
          ProjectManager.ProjectSavingAs += ProjectManager_SavingProjectAs;
          ProjectManager.ProjectSavedAs += ProjectManager_SavedProjectAs;
        }
      }
    }

    private void ProjectManager_Unsubscribe()
    {
      if (ProjectManager != null)
      {
        ProjectManager.ProjectSavingAs -= ProjectManager_SavingProjectAs;
        ProjectManager.ProjectSavedAs -= ProjectManager_SavedProjectAs;
      }
    }

    /// <summary>
    /// Records the folder before save-as changes it, so the SavedAs handler can compare old and new
    /// locations.
    /// </summary>
    private void ProjectManager_SavingProjectAs(object sender, EventArgs e) =>
      this.previousProjectPath = this.ProjectManager.Project.FolderPath;

    private void ProjectManager_SavedProjectAs(object sender, EventArgs e)
    {
      var newProjectPath = this.ProjectManager.Project.FolderPath;
      // If saved to the same folder, there is nothing to copy and previousProjectPath stays as it
      // is.
      if (newProjectPath == this.previousProjectPath)
      {
        return;
      }

      // * Move macro file to new path

      MoveMacroFile(this.previousProjectPath, newProjectPath);

      // * Save new previous path

      this.previousProjectPath = newProjectPath;
    }

    /// <summary>
    /// Move macro file to new path
    /// </summary>
    /// <param name="previousProjectPath"></param>
    /// <param name="newProjectPath"></param>
    /// <returns></returns>
    private void MoveMacroFile(string previousProjectPath, string newProjectPath)
    {

      // Copies every top-level file from the old Macros folder to the new one, overwriting, and
      // leaves the originals in place. The destination folder is created first. If the old folder
      // is missing, GetFiles throws and the catch ends the method with the empty folder left
      // behind.
      string srcDir = System.IO.Path.Combine(previousProjectPath, "Macros");
      string destDir = System.IO.Path.Combine(newProjectPath, "Macros");

      try
      {
        if (!Directory.Exists(destDir))
        {
          DirectoryInfo di = Directory.CreateDirectory(destDir);
        }

        // Get files from the source directory
        string[] fileArray = Directory.GetFiles(srcDir);
        for (int i = 0; i < fileArray.Length; i++)
        {
          var filePath = fileArray[i];
          string destFileName = System.IO.Path.Combine(destDir, System.IO.Path.GetFileName(filePath));
          File.Copy(filePath, destFileName, true);
        }
      }
      catch
      {

      }
    }
    #endregion

    #region Overrides of ToolBaseIde

    protected override string[] GetBuildFiles(string sourcePath, string fileName,
        TargetPlatform buildTarget)
    {
      // Runs on every build, even without driver support. Clearing first ensures CopySourceFiles
      // rebuilds $.build\Source from scratch.
      DeleteMacroBuildFolder();
      if (macroDriverSupport.Value.Exists())
      {
        AddMacroApplications();
        CopySourceFiles();
        DeleteReleaseFiles();
      }
      // Empty so will compile
      return new string[0];
    }

    protected override string[] GetReferencedAssemblies(TargetPlatform buildTarget)
    {
      // Always a one-element array holding the macro model assembly path, whatever the build
      // target.
      var retVal = new[]
          {
                  locationMacroModelAssembly
                  };

      return retVal;
    }

    #endregion

  }
}
