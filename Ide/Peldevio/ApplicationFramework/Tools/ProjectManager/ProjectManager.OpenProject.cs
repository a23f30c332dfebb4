using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Serialization;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Tools.Build.TargetManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
   public partial class ProjectManager : ToolBaseIde, IProjectManager, INotifyPropertyChanged, IProjectItemFinder
   {  
      private bool DoOpenProject(string fileName)
      {
         if (!projectFactory.CheckProjectExists(fileName))
         {
            FireProjectOpenFailed(ErrorCodes.CantLoadFile, fileName, "DoOpenProject", null);
            return false;
         }
         // even if this is not a false project loading indication, don't send the indication that we are done loading
         // it will be sent upon OpenProjectCoreLogic call later on
         IsProjectLoading = true;
         HideWelcomeScreen();

         // Lets the UI repaint the hidden welcome screen before the long-running load blocks the
         // message loop.
         PeldevioApplication.DoEvents();
         // route requests from UI to a service
         ServiceContainerCF.GetService<ITypeListService>().SetupTypeDescriptionProviders();

         //load project items (example .dic, .dbx)
         try
         {
            // OpenProjectCoreLogic is passed as a callback; the open service decides when it runs,
            // so the loading flag stays set until that callback clears it.
            if (!ServiceContainerCF.GetService<IProjectManagerOpenService>().OpenProject(fileName, OpenProjectCoreLogic))
            {
               IsProjectLoading = false;
               FireProjectOpenFailed(ErrorCodes.ProjectOpenFailed, fileName, null, null);
               return false;
            }
         }
         catch (WrongFileExtensionException ex)
         {
            IsProjectLoading = false;
            FireProjectOpenFailed(ErrorCodes.ProjectOpenFailedWrongExtension, fileName, "DoOpenProject", ex);
            ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(
               string.Format(TextsIde.ThisProjectFailedToLoadProjectItemsWrongExtension, ex.FileName, ex.FoundExtension));
            return false;
         }
         return true;
      }

      // PRE: Project Manager has been previously disposed.
      // CAUTION: ensure minimal dependencies (low level) as this is used by porting. For example, it should NOT
      //            open the designer hosting tool as is done outside porting.
      protected virtual bool OpenProjectCoreLogic(string filename)
      {
         try
         {
            // indication that we will now load project items (example .dic, .dbx)
            // need to do it before loading the project so we indicate the things we are loading while loading this project.
            // also if the loading fails, may aswell show that we failed loading items
            using (IProgressTask loadingProgress = ServiceContainerCF.GetService<IInformationProgressService>()
               .BeginTask(TextsIde.OpeningProject, canAbort: false))
            {
               // Done before rpo.OpenProject so the progress task covers item loading and shows
               // failures there too.
               SetBuildDirectory(filename);

               bool fileExtensionIsReadOnly;
               IProject project = projectFactory.OpenProject(filename, out fileExtensionIsReadOnly);
               if (project == null)
               {
                  IsProjectLoading = false;
                  FireProjectOpenFailed(ErrorCodes.NoProjectFileFound, filename, null, null);
                  return false;
               }

               this.Project = project;

               FireProjectOpening(Project);
               OnProjectAssigned();
               // Calls SetBuildDirectory a second time, now that Project is assigned, and then
               // turns off watchdog settings for every opened project.
               ResetWatchDogSettings(filename);
               OncePerProjectLoadActions();

               // Must run before FireProjectLoaded so listeners see the project with its final
               // dirty state already decided.
               bool superior = CheckForSuperiorExtension(null, false);

               // Loading is cleared just before FireProjectLoaded, which ends the loading
               // indication raised in DoOpenProject.
               IsProjectLoading = false;
               FireProjectLoaded();

               // The recent-projects list is optional; when it is absent the project still opens.
               if (recentProjectsList != null)
               {
                  recentProjectsList.AddFile(filename);
                  // Adding first and trimming after keeps the list at its limit even when the new
                  // file was not already in it.
                  recentProjectsList.RemoveOldestFileIfListIsTooLong();
               }

               FireProjectOpened(false);

               bool otherExtensionIsSuperior = CheckForDesigntimePreviewExtension();
               bool tagsImportedFromCommandLine = CheckIfTagsHaveBeenImportedFromCommandLine();

               CheckIfForcedTagImportIndexedAssociations();
               // Dirty flags set earlier by repair extensions, command-line tag import, a superior
               // extension or a read-only extension must survive load; only a load with none of
               // these starts clean.
               if (!(superior || fileExtensionIsReadOnly || otherExtensionIsSuperior || tagsImportedFromCommandLine))
                  Project.ResetDirty();

               // Runs after ResetDirty so a command-line quality override always leaves the
               // project dirty and prompts a save.
               GraphicsQualityMode? graphicsQualityMode = CheckTemporaryGraphicsQualityMode();
               if (graphicsQualityMode != null && Project.GraphicsQualityMode != graphicsQualityMode.Value)
               {
                  Project.GraphicsQualityMode = graphicsQualityMode.Value;
                  // Changing the quality mode affects every item, so all of them are marked dirty,
                  // not just the project file.
                  Project.SetAllDirty();
               }
            }
         }
         catch (WrongFileExtensionException ex)
         {
            IsProjectLoading = false;
            FireProjectOpenFailed(ErrorCodes.ProjectOpenFailedWrongExtension, filename, "OpenProjectCoreLogic", ex);
            ServiceContainerCF.GetService<IErrorReporterService>().ReportAndShow(
               string.Format(TextsIde.ThisProjectFailedToLoadProjectItemsWrongExtension, ex.FileName, ex.FoundExtension));
            return false;
         }
         return true;
      }

      private GraphicsQualityMode? CheckTemporaryGraphicsQualityMode()
      {
         // The switch is looked up under the name "High"; its parameter selects the mode, and any
         // value other than High or Low gives null so the stored mode is kept.
         string argumentValue = commandLineService.Value.GetSwitchArgumentParameter(GraphicsQualityMode.High.ToString());
         if (argumentValue == GraphicsQualityMode.High.ToString())
            return GraphicsQualityMode.High;
         if (argumentValue == GraphicsQualityMode.Low.ToString())
            return GraphicsQualityMode.Low;
         return null;
      }

      private void ResetWatchDogSettings(string filename)
      {
         SetBuildDirectory(filename);
         Project.EnableWatchDogSettings = false;
      }

      private bool CheckForDesigntimePreviewExtension()
      {
         IGlobalReferenceService globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();
         if (globalReferenceService is null)
            return false;

         // Only repair items not already dirty are counted, so the result is true only when this
         // call made at least one item dirty.
         IDesignerProjectItemRepair[] objects = globalReferenceService.GetObjects<IDesignerProjectItemRepair>(false).Where( t => !t.IsDirty).ToArray();

         bool otherExtensionIsSuperior = false;
         foreach (IDesignerProjectItemRepair designerProjectItem in objects)
         {
            designerProjectItem.SetDirty();
            otherExtensionIsSuperior = true;
         }

         return otherExtensionIsSuperior;
      }

      private bool CheckIfTagsHaveBeenImportedFromCommandLine()
      {
         if (opcClientServiceIde.Value == null)
            return false;

         return opcClientServiceIde.Value.TagsHaveBeenImportedFromCommandLine;
      }

      private static void ConvertOldDesigntimeDatabaseFiles(string filename, ref bool fileExtensionIsReadOnly)
      {
         IPre220DesigntimeDatabaseServiceIde pre220conversionService = ServiceContainerCF.GetServiceSafe<IPre220DesigntimeDatabaseServiceIde>();
         if (pre220conversionService == null)
            return;

         if (pre220conversionService.ConvertPre220DesigntimeDatabaseToProject(filename))
         {
            //We want to inform it's not save the new file when we convert the dbx
            fileExtensionIsReadOnly = true;
         }

      }

      private static void HideWelcomeScreen()
      {
         var welcomeScreenService = ServiceContainerCF.GetServiceSafe<IWelcomeScreenService>();
         if (welcomeScreenService != null)
            welcomeScreenService.HideWelcomeScreen();

         ServiceContainerCF.GetService<IWelcomeScreenGreetingService>().FireGreeting();
      }

      // PRE: Project Manager has been previously disposed.
      // CAUTION: ensure minimal dependencies (low level) as this is used by porting. For example, it should NOT
      //            open the designer hosting tool as is done outside porting.
      protected bool OpenProject(string filename)
      {
         if (IsCompressedProjectPath(filename))
         {
            filename = TryToReadCompressedProject(filename);
            // An empty result means the user cancelled the password dialog or extraction failed
            // with an IOException; in both cases the open stops here.
            if (string.IsNullOrEmpty(filename))
            {
               FireProjectOpenFailed(ErrorCodes.CantLoadFile, filename, null, null);
               return false;
            }
         }

         // ask for closing any existing project
         if (IsProjectOpen)
         {
            // special case. If the filename is the same and the user agrees to reload then load the project
            if (filename.Equals(Project.Filename) && projectManagerUI.ShowReloadProjectQuestion() == System.Windows.Forms.DialogResult.Cancel)
               return false;

            if (!projectMgr.CloseProject(false)) // returns false if user has cancelled close operation
               return false;              // i.e. still open, a consequence of a save (minor bug fix)
         }

         // IsProjectSupported throws ArgumentException when the file does not exist; that case is
         // reported as CantLoadFile instead of as an unsupported project.
         try
         {
            if (!projectMgr.IsProjectSupported(filename))
            {
               string message = GetMessageUnsupportedProject();

               FireProjectOpenFailed(ErrorCodes.UnkonwnProjectType, filename, message, null);

               messageBoxService.Value.Show(message, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);

               return false;
            }
            if (!IsProjectLicenseValid(filename))
            {
               FireProjectOpenFailed(ErrorCodes.ToobigProjectForLicense, filename, null, null);
               return false;
            }
         }
         catch (ArgumentException ex)
         {
            FireProjectOpenFailed(ErrorCodes.CantLoadFile, filename, null, ex);
            HandleException(ex, TextsIde.Error);
            return false;
         }

         // Projects with the old extension and projects passed with the ProjectFile switch take
         // the same loading path, but a failure reports a different error code.
         if (Path.GetExtension(filename) == ProjectConstants.OLD_PROJECT_EXTENSION)
         {
            bool projectWasLoaded = DoOpenProject(filename);
            if (!projectWasLoaded)
               FireProjectOpenFailed(ErrorCodes.OldProjectFormat, filename, OLD_PROJECT_FORMAT_REASON, null);
            return projectWasLoaded;
         }

         if (commandLineService.Value.CheckSwitch("ProjectFile"))
         {
            bool projectWasLoaded = DoOpenProject(filename);
            if (!projectWasLoaded)
               FireProjectOpenFailed(ErrorCodes.ProjectOpenFailedPrev2021Project, filename, OLD_PROJECT_FORMAT_REASON, null);
            return projectWasLoaded;
         }

         // Reached only by a supported, licensed file that has neither the old extension nor the
         // ProjectFile switch.
         FireProjectOpenFailed(ErrorCodes.ProjectOpenFailedUnsupported, filename, TextsIde.ProjectManager_UnsupportedProject, null);

         messageBoxService.Value.Show(TextsIde.ProjectManager_UnsupportedProject, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);

         return false;

      }

      private string GetMessageUnsupportedProject()
      {
         string message = TextsIde.ProjectManager_UnsupportedProject;

         // It would ideally be from any other product, but it was Integrator's license and now is not supported anymore
         if (isIntegratorConnectRequired)
            message += "\n\n" + TextsIde.ProjectManager_UnsupportedProjectDueToIntegratorDiscontinued;

         return message;
      }

      // PRE: Project Manager has been previously disposed.
      // CAUTION: ensure minimal dependencies (low level) as this is used by porting. For example, it should NOT
      //            open the designer hosting tool as is done outside porting.
      protected virtual bool IsProjectSupported(string filePath)
      {
         if (!File.Exists(filePath))
            throw new ArgumentException(string.Format(TextsIde.ProjectFileMustExist, filePath));

         XDocument xDocument = null;
         // Reset before parsing so that an earlier open cannot leave the discontinued-product
         // message set.
         isIntegratorConnectRequired = false;
         try
         {
            xDocument =
                ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetSerializer().Load(filePath).ToXDocument();
         }
         catch (XmlException ex)
         {
            log.Error("XmlException when trying to serialize file:", ex);
            return false;
         }

         if (xDocument == null)
            return false;

         // Any element of the discontinued type anywhere in the file makes the whole project
         // unsupported, whatever its project type.
         XElement firstDiscontinuedTypeInfo = xDocument.Descendants().Where(
             t => t.Attribute(XmlSerializationConstants.TypeOpenTag) != null &&
             t.Attribute(XmlSerializationConstants.TypeOpenTag).Value == "Peldevio.Testing.Tools.DummyTel.DummyTelObject").FirstOrDefault();
         if (firstDiscontinuedTypeInfo != null)
         {
            isIntegratorConnectRequired = true;
            return false;
         }

         // Only the first TypeInfo element is checked, and it must name the Project type;
         // StartsWith also accepts type names that carry extra text after the full name.
         XElement firstProjectTypeInfo = xDocument.Descendants("ObjectSerializer.TypeInfo").FirstOrDefault();

         if (firstProjectTypeInfo == null)
            return false;

         XAttribute objectTypeAttribute = firstProjectTypeInfo.Attribute(XmlSerializationConstants.ObjectTypeInfoOpenTag);

         if (objectTypeAttribute == null)
            return false;

         return objectTypeAttribute.Value.StartsWith(typeof(Project).FullName);
      }

      protected bool OpenProject()
      {
         if (projectManagerUI.ShowOpenProjectDialog() == System.Windows.Forms.DialogResult.Cancel)
            return false;

         string fileName = projectManagerUI.OpenFilename;
         if (IsCompressedProjectPath(fileName))
         {
            fileName = TryToReadCompressedProject(fileName);
            if (string.IsNullOrEmpty(fileName))
               return false;
         }

         // Unlike OpenProject(string), this path gives no open-failed notice on a license failure
         // before handing over to rps.OpenProject.
         if (!IsProjectLicenseValid(fileName))
            return false;

         return projectMgr.OpenProject(fileName);
      }

      private string TryToReadCompressedProject(string filename)
      {
         string exceptionMessage = string.Empty;
         string errorMessage = string.Empty;
         string projectFilename = filename;
         string passwordAttempt = string.Empty;
         // Loops until extraction succeeds, the dialog is cancelled or an IOException occurs; a
         // wrong password shows the dialog again with an error message.
         while (projectManagerUI.ShowExpandCompressedProjectDialog(projectFilename, ref exceptionMessage, ref passwordAttempt, errorMessage))
         {
            try
            {
               string openWithSuffixIfNeeded;
               using (ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.ExpandingCompressedProject))
                  openWithSuffixIfNeeded = projectFactory.ExpandCompressedProject(projectFilename, passwordAttempt, exceptionMessage, false);
               return openWithSuffixIfNeeded;
            }
            catch (SecurityException ex)
            {
               log.Info($"Attempted password for unrar of '{exceptionMessage}' to '{projectFilename}'", ex);

               errorMessage = TextsIde.InvalidOrMissingPassword;
               // delete an empty project, so we can safely try to reload later and it doesn't complain about file already exists
               if (Directory.Exists(exceptionMessage))
                  Directory.Delete(exceptionMessage, true);
            }
            catch (IOException ex)
            {
               log.Error($"Unable to extract '{exceptionMessage}' to '{projectFilename}'", ex);

               messageBoxService.Value.Show(
                  string.Format(TextsIde.CouldNotExpandProject, filename, exceptionMessage, ex.Message), TextsIde.ExpandCompressedProjectDialogWindow_Title,
                  PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error);

               // IO failures are not retried; the loop ends and an empty string is returned.
               break;
            }
         }
         return string.Empty;
      }
      private bool IsCompressedProjectPath(string filename)
      {
         // A path that does not exist is never treated as compressed, so the later checks report
         // it as missing.
         if (FileHelper.Exists(filename))
            return Path.GetExtension(filename).Equals(ProjectConstants.COMPRESSED_PROJECT_EXTENSION, StringComparison.CurrentCultureIgnoreCase);

         return false;
      }

      // The licence check of a project (too big for the licence) stands in no file and its
      // contract nowhere: this stand-in refuses, so the project is reported as not licensed.
      private bool IsProjectLicenseValid(string filename)
      {
         return false;
      }
   }
}
