/*
 * Implements the IDE's build service, which turns the open project into a compiled output project.
 * Build first counts screens marked to preload, prepares the temp and output folders, checks
 * controller drivers and copies a template project file. It then validates the project, generates
 * code and resources for each item into an MSBuildProject, adds tool files, references and
 * configuration, saves it, decrypts encrypted sources and hands the project to BuildProcess. The
 * result comes back through ResultSucceed or ResultFailed, which re-encrypt the XML files, store
 * the CompilerResults and raise BuildCompleted or BuildFailed. The Fire methods keep isBuilding in
 * step with these events, and Run must have set up the desktop DLL map before any build resolves
 * references.
 */
using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Engine.Design;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.FontUsageManager;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenId;
using Peldevio.ApplicationFramework.Tools.Symbol;
using log4net;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Registered as a tool. Each IBuildService member is implemented explicitly and forwards to a
    /// protected virtual member, so a subclass can override single build steps without changing the
    /// interface surface.
    /// </summary>
    [PeldevioTool]
    public class BuildTool : ToolBaseIde, IBuildService
    {
        private const string OutputProjectFileName = "outputRealCF.csproj";
        private const string OutputProjectFileName8 = "outputRealCF8.csproj";
        /// <summary>
        /// In the item loop the counter is tested before it is incremented, so DoEvents runs on the
        /// 3rd, 6th, 9th and later items and keeps the UI responsive during long builds.
        /// </summary>
        private const int DoEventsInterval = 3;
        /// <summary>
        /// CheckIfItemsAreLoaded fails the build only when the preload count is above this value,
        /// so exactly 10 preloaded screens still pass.
        /// </summary>
        private const int MaxNumberOfPreloadedScreens = 10;

        /// <summary>
        /// Collects the assemblies referenced by compile units while items are processed. Build
        /// clears it at the start of every run, and CreateAssemblyAndProject turns its contents
        /// into project references.
        /// </summary>
        private readonly RemoteAssemblyBinder assemblyBinder;
        private static readonly ILog Logger = LogManager.GetLogger(typeof(BuildTool));
        /// <summary>
        /// Written only by ResultSucceed and ResultFailed, so it holds the outcome of the last
        /// compile that reported back, or null before the first one.
        /// </summary>
        private CompilerResults buildResult;
        private EventHandler buildStarted;
        private EventHandler buildCompleted;
        private EventHandler projectItemBuildCompleted;
        private EventHandler<BuildFailedEventArgs> buildFailed;
        /// <summary>
        /// Assigned in Run and read through Value in CreateReferencedAssemblyFiles, so Run has to
        /// happen before any build that resolves references for a non-WindowsCE target.
        /// </summary>
        private Lazy<Dictionary<string, string>> dllNameAndPathOnDesktop;
        /// <summary>
        /// Filled on first use by the Output property. A failed lookup leaves it null, and the
        /// property retries the lookup on the next access.
        /// </summary>
        private IOutputWindowService outputWindow;
        private IErrorListService errorList;
        /// <summary>
        /// True from FireBuildStarted until FireBuildFailed or FireBuildCompleted runs.
        /// </summary>
        private bool isBuilding;
        private WPFToCFCodeGeneratorService wpfToCFCodeGeneratorService;
        private readonly ILazy<IProjectValidatorService> projectValidator;
        private readonly ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory;

        /// <summary>
        /// The services are passed as lazy wrappers, so the validator and the encryption factory
        /// are only resolved when a build first uses them.
        /// </summary>
        public BuildTool()
            : this(GetServiceLazy<IProjectValidatorService>(), GetServiceLazy<IEncryptionStrategyFactory>())
        {
        }

        private BuildTool(ILazy<IProjectValidatorService> projectValidator, ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory)
        {
            Assert.IsNotNull(projectValidator, "projectValidator");
            Assert.IsNotNull(encryptionStrategyFactory, "projectValidator");

            this.projectValidator = projectValidator;
            this.encryptionStrategyFactory = encryptionStrategyFactory;
            this.assemblyBinder = new RemoteAssemblyBinder(AppDomain.CurrentDomain.BaseDirectory);
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The instance is kept in a field because the ProjectClosed handler subscribed in Init
            // clears it whenever a project closes.
            this.wpfToCFCodeGeneratorService = new WPFToCFCodeGeneratorService();
            this.RegisterService(typeof(IBuildService));
            this.RegisterService<IWPFToCFCodeGeneratorService>(this.wpfToCFCodeGeneratorService);
            // Hooks the lazy creation of the extender provider type service so that
            // CodeModifiersExtenderProvider gets added to it.
            InterceptLazyServiceCreated<IExtenderProviderTypeService>(s => s.AddExtenderProviderType(typeof(CodeModifiersExtenderProvider)));
        }

        protected override void Init()
        {
            base.Init();

            this.Name = "Builder";
            this.GetService<IIDEOptionsService>().AddOption<BuildOptions>();
            this.GetService<IProjectManager>().ProjectClosed += (_, __) => this.wpfToCFCodeGeneratorService.Clear();
        }

        protected override void Run()
        {
            base.Run();

            // The desktop folder is scanned only when a build first needs it, not at start-up.
            var desktopPath = Path.Combine(PeldevioApplication.StartupPath, "CommonDesktopDlls");
            // Only the path is captured here, so a DLL added to the folder before the first build
            // still gets picked up.
            this.dllNameAndPathOnDesktop = new Lazy<Dictionary<string, string>>(() => GetDllNameAndPathOnDesktop(desktopPath));
        }

        /// <summary>
        /// The lookup key is the file name of each DLL in the desktop folder, and its value is the
        /// full path to that file.
        /// </summary>
        private static Dictionary<string, string> GetDllNameAndPathOnDesktop(string desktopPath)
        {
            // Keys use the default case-sensitive comparer, so a reference named with different
            // letter case than the file on disk will not match. A missing folder gives an empty
            // map, and then no reference is replaced from it.
            var dllNameAndPath = new Dictionary<string, string>();
            if (Directory.Exists(desktopPath))
            {
                foreach (var dllPath in Directory.GetFiles(desktopPath, "*.dll"))
                {
                    dllNameAndPath.Add(Path.GetFileName(dllPath), dllPath);
                }
            }
            return dllNameAndPath;
        }

        private Window MainWindow
        {
            get
            {
                var windowService = ServiceContainerCF.GetServiceSafe<IWindowService>();
                // Returns null when no window service is registered, so callers must handle a
                // missing window.
                return windowService == null ? null : windowService.MainWindow;
            }
        }

        /// <summary>
        /// Never returns null. Before any compile has reported back it creates, caches and returns
        /// an empty CompilerResults.
        /// </summary>
        protected virtual CompilerResults BuildResult
        {
            get
            {
                if (this.buildResult == null)
                {
                    this.buildResult = new CompilerResults(null);
                }

                return this.buildResult;
            }
        }

        private IOutputWindowService Output
        {
            get { return this.outputWindow ?? (this.outputWindow = ServiceContainerCF.GetServiceSafe<IOutputWindowService>()); }
        }

        private IErrorListService ErrorList
        {
            get { return this.errorList ?? (this.errorList = ServiceContainerCF.GetServiceSafe<IErrorListService>()); }
        }

        protected virtual event EventHandler BuildStarted
        {
            add { this.buildStarted += value; }
            remove { this.buildStarted -= value; }
        }

        protected virtual event EventHandler BuildCompleted
        {
            add { this.buildCompleted += value; }
            remove { this.buildCompleted -= value; }
        }

        protected virtual event EventHandler<BuildFailedEventArgs> BuildFailed
        {
            add { this.buildFailed += value; }
            remove { this.buildFailed -= value; }
        }

        /// <summary>
        /// Does nothing when no target service exists. Unlike the build loop, which passes false,
        /// this passes true as the second argument to GenerateResources.
        /// </summary>
        protected virtual void GenerateResources(IProjectItem projectItem)
        {
            var currentTargetService = ServiceContainerCF.GetService<ITargetService>();
            if (currentTargetService == null)
            {
                return;
            }

            var currentTargetInfo = currentTargetService.CurrentTargetInfo;
            var currentTarget = currentTargetService.CurrentTarget;
            new RenderableControlResourcesGenerator(currentTargetInfo, currentTarget).GenerateResources(projectItem, true);
        }
        
        protected virtual void GenerateCode(IProjectItem projectItem, bool force = false)
        {
            // The progress task is opened before the target check, so the finally block disposes
            // it on the early return as well.
            var progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(string.Format(TextsIde.GeneratingCodeFor, projectItem.Name), true, null, true);
            try
            {
                var currentTargetService = ServiceContainerCF.GetService<ITargetService>();
                if (currentTargetService == null)
                {
                    return;
                }

                var currentTargetInfo = currentTargetService.CurrentTargetInfo;
                var currentTarget = currentTargetService.CurrentTarget;
                new CodeFileGenerator(currentTargetInfo, currentTarget).CreateCodeFile(projectItem, force);
            }
            finally
            {
                progressTask?.Dispose();
            }
        }

        /// <summary>
        /// Returns false when any preparation or validation step stops the build. True means only
        /// that compilation was started; whether it succeeded arrives later through the
        /// BuildCompleted or BuildFailed events.
        /// </summary>
        protected virtual bool Build(string projectName, IList<IProjectItem> projectItems)
        {
            Logger.Debug("Build Start");
            // Both lists are cleared first so that CheckForErrors at the end counts only errors
            // from this run.
            this.Output?.Clear();
            this.ErrorList?.Clear();
            this.CloseKeyboard();
            this.PrintToOutput(TextsIde.PreparingBuild);
            // isBuilding becomes true before any check runs; each failure path below that calls
            // FireBuildFailed sets it back.
            this.FireBuildStarted();

            if (!this.CheckIfItemsAreLoaded(projectItems))
            {
                return false;
            }

            // Writes the screen ID XML file before the target is resolved, so it is regenerated
            // even when later steps fail.
            this.GenerateScreenIDXmlFile();

            var currentTargetService = ServiceContainerCF.GetService<ITargetService>();
            if (currentTargetService == null)
            {
                return false;
            }
            var currentTargetInfo = currentTargetService.CurrentTargetInfo;
            var currentTarget = currentTargetService.CurrentTarget;

            this.PrintToOutput(TextsIde.PreparingDirectories);
            // Creates TempPath and OutputPath. An I/O failure has already been shown in a message
            // box by the time this returns false.
            if (!this.HandleProjectSetup(currentTargetInfo))
            {
                this.PrintToOutput(TextsIde.PreparingDirectoriesFAILED);
                this.PrintToOutput(TextsIde.SeeErrorListForDetails);
                this.FireBuildFailed();
                return false;
            }

            if (!this.ValidateDataSourceProviders(currentTargetInfo))
            {
                return false;
            }

            this.PrintToOutput(TextsIde.ValidatingDependencies);
            // Clearing the binder here keeps assemblies collected in an earlier build out of this
            // project's references.
            this.assemblyBinder.Clear();
            // Copies the target's template project file into TempPath; projectPath below points at
            // that copy.
            this.CopyProjectFiles(currentTargetInfo, currentTarget);

            var projectPath = Path.Combine(currentTargetInfo.TempPath, currentTarget.ProjectFileName);
            var builderProject = new MSBuildProject(projectPath, currentTargetInfo, currentTarget);
            // Puts loaded designer items first and the project item last; see
            // GetSortedDesignerProjectItems for the full order.
            projectItems = GetSortedDesignerProjectItems(projectItems);

            var informationProgressService = ServiceContainerCF.GetService<IInformationProgressService>();
            using (informationProgressService.BeginTask(TextsIde.ValidatingDependencies, true, null, true))
            {
                if (!this.projectValidator.Value.Validate())
                {
                    // A validation failure is reported with the ProjectValidation variant, whereas
                    // every other failure in this method uses the default ErrorList variant.
                    this.FireBuildFailed(BuildFailedVariant.ProjectValidation);
                    return false;
                }
            }

            var codeFileGenerator = new CodeFileGenerator(currentTargetInfo, currentTarget);
            // A 1-based position used only in the progress text. With 5 items the messages read 1
            // of 5 through 5 of 5, and it is incremented after each item finishes.
            var validatedItems = 1;

            var renderableControlResourcesGenerator = new RenderableControlResourcesGenerator(currentTargetInfo, currentTarget);
            var resourcesGenerated = 1;

            foreach (var projectItem in projectItems)
            {
                using (var task = informationProgressService.BeginTask(string.Format(TextsIde.ValidatingProjectItems, projectItem.Name, validatedItems, projectItems.Count), true, null, true))
                {
                    if (resourcesGenerated++ % DoEventsInterval == 0)
                    {
                        PeldevioApplication.DoEvents();
                    }

                    // The code file has to be generated before ProcessAndValidateItem, which looks
                    // the item up in codeFileGenerator.CodeFiles to add its code file.
                    codeFileGenerator.GenerateCodeFile(projectItem);
                    renderableControlResourcesGenerator.GenerateResources(projectItem, false);

                    if (!this.ProcessAndValidateItem(currentTargetInfo, currentTarget, projectItem, codeFileGenerator, builderProject))
                    {
                        this.FireBuildFailed();
                        return false;
                    }

                    // Abort is checked only after the current item has been fully processed, so
                    // the item in progress always finishes before the build stops.
                    if (task.IsAborting)
                    {
                        this.PrintToOutput(TextsIde.UserAbortedBuild);
                        this.ErrorList.AddNewCompilerError(TextsIde.UserAbortedBuild, false);

                        this.FireBuildFailed();
                        return false;
                    }
                    // Copies the item's simulation files into TempPath\bin. Items without
                    // additional storage give null here, and AddConfigurationFiles then does
                    // nothing.
                    this.AddConfigurationFiles(GetAdditionalStorage(projectItem), currentTargetInfo, currentTarget);
                }

                validatedItems++;
                // Raised with the item itself as sender, once per item that passed validation.
                this.FireProjectItemBuildCompleted(projectItem);
            }
            // Called once after all items, since every item has added its resources by this point.
            renderableControlResourcesGenerator.RefreshZip();

            this.AddToolFiles(builderProject, currentTargetInfo, currentTarget);
            this.AddConfiguration(currentTargetInfo, currentTarget);

            // Writes the storage table versions file into the target's output path before the
            // project is assembled and compiled.
            ServiceContainerCF.GetServiceSafe<IStorageTableVersionsServiceIde>()
                .SerializeStorageTableVersionsFile(currentTargetService.CurrentTargetInfo.OutputPath);

            // References are built from the assemblies the binder gathered during the item loop,
            // so this call must stay after the loop.
            this.CreateAssemblyAndProject(projectPath, builderProject, projectName);
            builderProject.Save();

            // Source files are decrypted just before compiling. ResultSucceed and ResultFailed
            // delete the unencrypted build files and re-encrypt the XML, so plain files exist only
            // for the duration of the compile.
            this.encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true)
                .DecryptFilesForBuild(new[] { currentTargetService.CurrentTargetInfo.ProjectPath, currentTargetService.CurrentTargetInfo.BuildFilesPath });
            this.DecryptXmlFilesForBuild(currentTargetService.CurrentTargetInfo.ProjectPath);

            this.CompileOutputProject(projectPath);
            // Opens the error list window when this run recorded at least one error.
            this.CheckForErrors();

            return true;
        }

        private void CheckForErrors()
        {
            if (this.ErrorList.ErrorCount > 0)
            {
                this.ShowErrorList();
            }
        }

        private void ShowErrorList()
        {
            this.GetToolWindow(TextsIde.ErrorList).Show();
        }

        private IToolWindow GetToolWindow(string windowTitle)
        {
            // Matches the window by its title text, so this depends on the error list window's
            // title being equal to TextsIde.ErrorList; it returns null when no window matches.
            return ServiceContainerCF.GetServiceSafe<IWindowServiceIde>().ToolWindows.FirstOrDefault(e => e.Title == windowTitle);
        }

        private void GenerateScreenIDXmlFile()
        {
            var screenIDsXmlFileWriter = new ScreenIDsXmlFileWriter();
            screenIDsXmlFileWriter.CreateScreenIDXmlFile();
        }

        /// <summary>
        /// Counts the screen designer items marked to preload at runtime startup and prints one
        /// line for each of them. With 11 such screens it prints the limit message with 11 and 10,
        /// adds it as an error and raises BuildFailed.
        /// </summary>
        private bool CheckIfItemsAreLoaded(IList<IProjectItem> projectItems)
        {
            var preloadedScreenCount = 0;
            // The sorted copy only affects the order in which the preload messages are printed.
            projectItems = GetSortedDesignerProjectItems(projectItems);
            foreach (var item in projectItems)
            {
                var screenDesignerProjectItem = item as IScreenDesignerProjectItem;

                if (screenDesignerProjectItem == null || !screenDesignerProjectItem.PreloadAtRuntimeStartup)
                {
                    continue;
                }

                preloadedScreenCount++;
                var message = string.Format(TextsIde.ScreenIsMarkedAsPreload, item.Name);
                this.PrintToOutput(message);
            }

            if (preloadedScreenCount <= MaxNumberOfPreloadedScreens)
            {
                return true;
            }

            var errorText = string.Format(TextsIde.ExceededMaximumOfPreloadScreens, preloadedScreenCount, MaxNumberOfPreloadedScreens);

            this.PrintToOutput(errorText);
            this.ErrorList.AddNewCompilerError(errorText, false);
            this.FireBuildFailed();

            return false;
        }

        /// <summary>
        /// Orders designer items with loaded ones first, then by DependentUpon, and appends
        /// non-designer items in their original order. It then moves the symbol storage item to the
        /// end, followed by the first IProject. Example: unloaded screen A, loaded screen B, file
        /// F, symbol item S and project P come out as B, A, F, S, P.
        /// </summary>
        private static IList<IProjectItem> GetSortedDesignerProjectItems(IList<IProjectItem> projectItems)
        {
            var retVal = projectItems.OfType<IDesignerProjectItem>().OrderByDescending(i => i.IsLoaded).ThenBy(k => k.DependentUpon).Cast<IProjectItem>().ToList();

            retVal.AddRange(projectItems.Where(i => i is IDesignerProjectItem == false));

            var item = retVal.OfType<IDesignerProjectItem>().FirstOrDefault(k => k.DesignerType == typeof(SymbolStorageItem));
            if (item != null)
            {
                retVal.Remove(item);
                retVal.Add(item);
            }

            // First throws InvalidOperationException when the list holds no IProject, so callers
            // must always include the project item.
            var first = retVal.First(i => i is IProject);
            retVal.Remove(first);
            retVal.Add(first);

            return retVal;
        }

        /// <summary>
        /// Fails when the OPC client service is missing or when any controller-type data source has
        /// no loaded driver; the driver message goes to the output window only. Every other data
        /// source type is skipped, and each loaded controller driver receives the project path.
        /// </summary>
        private bool ValidateDataSourceProviders(ITargetInfo targetInfo)
        {
            var opcClientService = ServiceContainerCF.GetServiceSafe<IOpcClientServiceIde>();
            
            if (opcClientService == null)
            {
                this.FireBuildFailed();

                return false;
            }

            foreach (var dsc in opcClientService.Controllers)
            {
                if (dsc.DataSourceType == DataSourceType.Controller)
                {
                    if (!dsc.IsDriverLoaded)
                    {
                        var errorMessage = string.Format(TextsIde.FailedToLoadDriver, dsc.Name, dsc.Driver);

                        this.PrintToOutput(errorMessage);
                        this.FireBuildFailed();

                        return false;
                    }

                    dsc.PutProjectPathToDriver(targetInfo.ProjectPath);
                }
            }

            return true;
        }

        private void CreateAssemblyAndProject(string projectPath, MSBuildProject builderProject, string projectName)
        {
            // Assembly names are built before CreateReferences, which creates the references from
            // them.
            builderProject.BuildAssemblyNames(this.assemblyBinder.Assemblies);
            builderProject.CreateReferences();
            builderProject.CreateCompileItem(projectName);
            builderProject.CreateOutputProject(projectPath);
        }

        private void CompileOutputProject(string projectPath)
        {
            // A new BuildProcess is created for each compile, and both handlers are attached
            // before Build so neither outcome is missed.
            var buildProcess = new BuildProcess();
            buildProcess.BuildSucceed += this.ResultSucceed;
            buildProcess.BuildFailed += this.ResultFailed;
            buildProcess.Build(projectPath);
        }

        /// <summary>
        /// Returns false only when collecting an item's build files or directories throws; the
        /// exception message then goes to both the output window and the error list.
        /// </summary>
        private bool ProcessAndValidateItem(ITargetInfo currentTargetInfo, ITarget currentTarget, IProjectItem projectItem, CodeFileGenerator codeFileGenerator, MSBuildProject builderProject)
        {
            string[] directories;
            var result = true;

            var codeFile = string.Empty;

            // If there is no generated code file, codeFile stays empty, and it is still passed to
            // AddResources and AddPeldevioScript below.
            if (codeFileGenerator.CodeFiles.TryGetValue(projectItem, out codeFile))
            {
                builderProject.AddCodeFile(codeFile);
            }

            if (projectItem is ICompileUnit compileUnit)
            {
                builderProject.AddResources(codeFile, compileUnit.ResourceFiles);

                // Only an exact empty string skips the script, so any other ScriptText value,
                // including null, adds the script file.
                if ((projectItem is IScriptOwner script) && (script.ScriptText != string.Empty))
                {
                    builderProject.AddPeldevioScript(codeFile, script.ScriptFile);
                }

                // Collects this unit's referenced assemblies into the binder, where
                // CreateAssemblyAndProject later turns them into references.
                this.CreateReferencedAssemblyFiles(currentTarget, compileUnit);
            }

            // HasBuildFiles can be true because of the designer type alone. In that case
            // GetAdditionalStorage may still return null, and both helpers then return empty
            // arrays.
            if (HasBuildFiles(projectItem))
            {
                try
                {
                    var buildFiles = GetBuildFiles(GetAdditionalStorage(projectItem), projectItem.Filename, currentTargetInfo, currentTarget);
                    builderProject.AddFiles(buildFiles, string.Empty);

                    directories = GetBuildDirectories(GetAdditionalStorage(projectItem), projectItem.Filename, currentTargetInfo, currentTarget);
                    builderProject.AddDirectories(directories);
                }
                catch (Exception ex)
                {
                    result = false;
                    this.Output.Print(new[] { ex.Message });
                    this.ErrorList.AddNewCompilerError(ex.Message, false);
                }
            }

            return result;
        }

        /// <summary>
        /// When called off the main window's thread, it re-invokes itself synchronously on that
        /// window's dispatcher. It then writes IsEnabled only when the value differs.
        /// </summary>
        private void SetIsBuilding(bool isBuilding)
        {
            var window = this.MainWindow;
            if (window == null)
            {
                return;
            }

            if (!this.MainWindow.CheckAccess())
            {
                this.MainWindow.Dispatcher.Invoke(new Action<bool>(this.SetIsBuilding), isBuilding);
                return;
            }

            if (this.MainWindow.IsEnabled != isBuilding)
            {
                this.MainWindow.IsEnabled = isBuilding;
            }
        }

        private void ResultSucceed(object sender, CompilerResultEventArgs e)
        {
            // Cleanup runs before the result is stored, and the result is stored before
            // BuildCompleted is raised, so subscribers can read BuildResult.
            this.encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true).DeleteUnencryptedBuildFiles();
            this.buildResult = e.CompilerResults;
            Logger.Debug("Compiled Succesfully");

            this.EncryptXmlFilesForBuild();

            this.FireBuildCompleted();
        }

        /// <summary>
        /// Runs only when the XML strategy reports that encryption is on. Each *.XML file in the
        /// current target's project folder is loaded, encrypted and saved in place; a null
        /// XmlResolver keeps XmlDocument from resolving external resources while loading.
        /// </summary>
        private void EncryptXmlFilesForBuild()
        {
            var encryptionStrategy = this.encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);
            if (!encryptionStrategy.StrategyIsEncrypted)
            {
                return;
            }

            foreach (var file in Directory.GetFiles(ServiceContainerCF.GetService<ITargetService>().CurrentTargetInfo.ProjectPath, "*.XML"))
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(file);
                encryptionStrategy.EncryptDocument(doc).Save(file);
            }
        }

        /// <summary>
        /// Mirror of EncryptXmlFilesForBuild, run on the project path passed in by Build, so both
        /// touch the same folder as long as the target has not changed in between.
        /// </summary>
        private void DecryptXmlFilesForBuild(string projectPath)
        {
            var encryptionStrategy = this.encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);
            if (!encryptionStrategy.StrategyIsEncrypted)
            {
                return;
            }

            foreach (var file in Directory.GetFiles(projectPath, "*.XML"))
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(file);
                encryptionStrategy.DecryptDocument(doc).Save(file);
            }
        }

        /// <summary>
        /// Same cleanup as ResultSucceed, but it re-encrypts before storing the result and raises
        /// BuildFailed with the default ErrorList variant.
        /// </summary>
        private void ResultFailed(object sender, CompilerResultEventArgs e)
        {
            this.encryptionStrategyFactory.Value.GetEncryptionStrategy<ICSharpSerializationEncryptionStrategy>(true).DeleteUnencryptedBuildFiles();
            this.EncryptXmlFilesForBuild();
            this.buildResult = e.CompilerResults;

            this.FireBuildFailed();
        }

        private void PrintToOutput(string text)
        {
            if (this.Output == null)
            {
                return;
            }

            this.Output.Print(new[] { text });
        }

        /// <summary>
        /// Only unauthorized-access, directory-not-found and other I/O exceptions are turned into a
        /// message box and a false result; any other exception propagates out of Build.
        /// </summary>
        private bool HandleProjectSetup(ITargetInfo currentTargetInfo)
        {
            try
            {
                this.CreateTempPath(currentTargetInfo);
                this.CreateProjectFileFolder(currentTargetInfo);
                return true;
            }
            catch (UnauthorizedAccessException exception)
            {
                ReportException(exception);
            }
            catch (DirectoryNotFoundException exception)
            {
                ReportException(exception);
            }
            catch (IOException exception)
            {
                ReportException(exception);
            }

            return false;
        }

        private void CloseKeyboard()
        {
            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (keyboardHelper != null)
            {
                keyboardHelper.CloseKeyboard();
            }
        }

        /// <summary>
        /// Shows the failure in a message box; when no message box service is registered the
        /// exception is not reported anywhere.
        /// </summary>
        private static void ReportException(Exception exception)
        {
            var service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

            service?.Show(
                TextsIde.AnErrorOccurredWhilePreparingTheBuildProcessError + Environment.NewLine + exception.Message,
                TextsIde.BuildError, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
        }

        /// <summary>
        /// Tool references are added first, then tool build files, then the font files from project
        /// configurations.
        /// </summary>
        private void AddToolFiles(MSBuildProject builderProject, ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            AddAdditionalReferences(builderProject, currentTarget);
            AddAdditionalBuildFiles(builderProject, currentTargetInfo, currentTarget);
            this.AddFontFiles(builderProject);
        }

        /// <summary>
        /// For every project configuration item, adds the font file for both the UI font and the
        /// title font. Pixel sizes are converted to points before the font service is asked for the
        /// file.
        /// </summary>
        private void AddFontFiles(MSBuildProject builderProject)
        {
            var projects = this.GetService<IProjectItemFinder>().GetProjectItems(typeof(IProjectConfiguration));
            foreach (var project in projects)
            {
                var configuration = project.ContainedObject as IProjectConfiguration;
                if (configuration == null)
                {
                    continue;
                }

                var toBeUsed = new[] { configuration.UISettings.Font, configuration.UISettings.TitleFont };
                foreach (var fontUsage in toBeUsed.AsEnumerable())
                {
                    var fontManagerInfo = new FontManagerInfo(fontUsage.FamilyName, (double)OffscreenGraphics.FontSizeToPoints((double)fontUsage.SizePixels), fontUsage.Bold, fontUsage.Italic, fontUsage.Underline);
                    var file = this.FontService.GetFontFile(fontManagerInfo);
                    builderProject.AddFiles(new[] { file }, string.Empty);
                }
            }
        }

        private IFontService FontService
        {
            get { return this.GetServiceSafe<IFontService>(); }
        }

        private void AddConfiguration(ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            var toolManager = ServiceContainerCF.GetServiceSafe<IToolManagerIde>();
            if (toolManager == null)
            {
                return;
            }

            // Tools that do not implement IAdditionalStorage become null through the cast and are
            // skipped inside AddConfigurationFiles.
            foreach (var tool in toolManager.Tools)
            {
                this.AddConfigurationFiles(tool as IAdditionalStorage, currentTargetInfo, currentTarget);
            }
        }

        private void AddConfigurationFiles(IAdditionalStorage configurable, ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            if (configurable == null)
            {
                return;
            }

            foreach (var file in configurable.GetSimulationFiles(currentTarget.Id))
            {
                this.AddConfigurationFile(currentTargetInfo, file);
            }
        }

        /// <summary>
        /// A relative name is resolved against the startup path; if fileName is already absolute,
        /// Path.Combine returns it unchanged. The file is copied into TempPath\bin.
        /// </summary>
        private void AddConfigurationFile(ITargetInfo currentTargetInfo, string fileName)
        {
            var sourceFile = Path.Combine(PeldevioApplication.StartupPath, fileName);
            var destinationDirectory = Path.Combine(currentTargetInfo.TempPath, "bin");

            this.CopyFile(sourceFile, destinationDirectory);
        }

        private static void AddAdditionalReferences(MSBuildProject builderProject, ITarget currentTarget)
        {
            // Each referenced assembly path from every storage-providing tool is loaded with
            // Assembly.LoadFrom into the current application domain before its name is added to
            // the project.
            IEnumerable<IRemoteAssembly> additionalReferences = ServiceContainerCF.GetService<IToolManagerIde>().Tools
                .OfType<IAdditionalStorage>()
                .SelectMany(storage => storage.GetReferencedAssemblies(currentTarget.Id))
                .Select(a => new RemoteAssembly(Assembly.LoadFrom(a)));
            builderProject.BuildAssemblyNames(additionalReferences);
        }

        private static void AddAdditionalBuildFiles(MSBuildProject builderProject, ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            // Tools are queried with an empty file name, and tools without additional storage
            // contribute no files.
            var buildFiles = ServiceContainerCF.GetService<IToolManagerIde>().Tools
                .SelectMany(tool => GetBuildFiles(tool, string.Empty, currentTargetInfo, currentTarget))
                .ToArray();
            builderProject.AddFiles(buildFiles, string.Empty);
        }

        private static string[] GetBuildFiles(object storageOwner, string fileName, ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            var additionalStorage = storageOwner as IAdditionalStorage;
            if (additionalStorage == null)
            {
                return Array.Empty<string>();
            }

            return additionalStorage.GetBuildFiles(currentTargetInfo.ProjectPath, fileName, currentTarget.Id);
        }

        private static string[] GetBuildDirectories(object storageOwner, string fileName, ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            var additionalStorage = storageOwner as IAdditionalStorage;
            if (additionalStorage == null)
            {
                return Array.Empty<string>();
            }

            return additionalStorage.GetBuildDirectories(currentTargetInfo.ProjectPath, fileName, currentTarget.Id);
        }

        /// <summary>
        /// True when the item itself provides additional storage, or when its designer type does.
        /// For items that are not designer items, it is true when the contained object provides it.
        /// </summary>
        private static bool HasBuildFiles(IProjectItem projectItem)
        {
            if (projectItem is IAdditionalStorage)
            {
                return true;
            }

            var designerProjectItem = projectItem as IDesignerProjectItem;
            return designerProjectItem != null
                 ? typeof(IAdditionalStorage).IsAssignableFrom(designerProjectItem.DesignerType)
                 : projectItem.ContainedObject is IAdditionalStorage;
        }

        private static IAdditionalStorage GetAdditionalStorage(IProjectItem projectItem)
        {
            // Prefers the item itself, then falls back to its contained object; returns null when
            // neither provides storage.
            return projectItem as IAdditionalStorage ?? (projectItem.ContainedObject as IAdditionalStorage);
        }

        /// <summary>
        /// Each Fire method updates isBuilding before raising its event, so handlers already see
        /// the new state.
        /// </summary>
        protected virtual void FireBuildFailed(BuildFailedVariant variant = BuildFailedVariant.ErrorList)
        {
            this.isBuilding = false;
            this.buildFailed.Fire(this, new BuildFailedEventArgs(variant));
        }

        protected virtual void FireBuildStarted()
        {
            this.isBuilding = true;
            this.buildStarted.Fire(this, EventArgs.Empty);
        }

        protected virtual void FireBuildCompleted()
        {
            this.isBuilding = false;
            this.buildCompleted.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the other events, the sender here is the project item and not this tool.
        /// </summary>
        protected virtual void FireProjectItemBuildCompleted(IProjectItem projectItem)
        {
            this.projectItemBuildCompleted.Fire(projectItem, EventArgs.Empty);
        }

        protected virtual bool IsBuilding
        {
            get { return this.isBuilding; }
        }

        /// <summary>
        /// Copies the target's project file from the configurations folder into TempPath. For the
        /// PC target, it also copies the runtime project that matches the terminal's platform
        /// version.
        /// </summary>
        private void CopyProjectFiles(ITargetInfo currentTargetInfo, ITarget currentTarget)
        {
            var projectPath = Path.Combine(PeldevioApplication.ConfigurationsPath, currentTarget.ProjectFileName);

            this.CopyToTempPath(currentTargetInfo, projectPath);
            if (currentTarget.Id == TargetPlatform.PC)
            {
                this.SetProperRuntimeProjectFile(currentTargetInfo);
            }
        }

        /// <summary>
        /// Chooses the RuntimePC project when the terminal platform version is PC, and otherwise
        /// the CompactFramework8 project; both file names are resolved for TargetPlatform.PC. The
        /// framework version is set only when the copy succeeded, and the .user file is copied only
        /// in the PC case.
        /// </summary>
        private void SetProperRuntimeProjectFile(ITargetInfo targetInfo)
        {
            var isPC = targetInfo.TerminalDescription.PlatformVersion == TargetPlatform.PC;

            var projectPath = Path.Combine(PeldevioApplication.ConfigurationsPath, isPC ? ProjectKindIde.RuntimePC.GetFileName(TargetPlatform.PC) : ProjectKindIde.CompactFramework8.GetFileName(TargetPlatform.PC));

            var csProjPath = this.CopyToTempPath(targetInfo, projectPath);
            if (!string.IsNullOrEmpty(csProjPath))
            {
                SetTargetFrameworkProperty(csProjPath);
            }

            if (isPC)
            {
                this.CopyToTempPath(targetInfo, projectPath + ".user");
            }
        }

        /// <summary>
        /// Opens the copied project in a new ProjectCollection rather than a shared one. It sets
        /// TargetFrameworkVersion to v3.5 for headless projects and to v4.0 otherwise, then saves;
        /// only an invalid project file is caught and logged.
        /// </summary>
        private static void SetTargetFrameworkProperty(string projectPath)
        {
            try
            {
                var project = new Microsoft.Build.Evaluation.Project(projectPath, null, null, new ProjectCollection());
                var projectManager =  ServiceContainerCF.GetServiceSafe<IProjectManager>();
                project.SetProperty("TargetFrameworkVersion", projectManager.Project.IsHeadless ? "v3.5" : "v4.0");
                project.Save();
            }
            catch (InvalidProjectFileException exception)
            {
                Logger.Error(exception.Message);
            }
        }

        private string CopyToTempPath(ITargetInfo targetInfo, string fileName)
        {
            return this.CopyFile(fileName, targetInfo.TempPath);
        }

        /// <summary>
        /// A bare file name is resolved against the application startup path. The copy overwrites
        /// any existing file and clears the read-only flag so later edits, such as the project save
        /// in SetTargetFrameworkProperty, can write to it. Returns the destination path, or null
        /// when the source is missing or the copy threw and was logged.
        /// </summary>
        private string CopyFile(string sourceFile, string destinationDirectory)
        {
            if (Path.GetDirectoryName(sourceFile) == string.Empty)
            {
                sourceFile = Path.Combine(System.Windows.Forms.Application.StartupPath, sourceFile);
            }

            try
            {
                if (File.Exists(sourceFile))
                {
                    if (!Directory.Exists(destinationDirectory))
                    {
                        Directory.CreateDirectory(destinationDirectory);
                    }

                    var destinationFile = Path.Combine(destinationDirectory, Path.GetFileName(sourceFile));
                    File.Copy(sourceFile, destinationFile, true);

                    var destinationFileInfo = new FileInfo(destinationFile);
                    if (destinationFileInfo.IsReadOnly)
                    {
                        destinationFileInfo.IsReadOnly = false;
                    }

                    return destinationFile;
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);
            }

            return null;
        }

        /// <summary>
        /// Directory.CreateDirectory leaves an existing folder as it is, so repeated builds reuse
        /// the same TempPath and OutputPath.
        /// </summary>
        private void CreateTempPath(ITargetInfo currentTargetInfo)
        {
            this.CreateDirectory(currentTargetInfo.TempPath);
        }

        private void CreateProjectFileFolder(ITargetInfo currentTargetInfo)
        {
            this.CreateDirectory(currentTargetInfo.OutputPath);
        }

        private void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        private void DeleteOutputFolder(ITargetInfo currentTargetInfo)
        {
            this.DeleteDirectory(currentTargetInfo.OutputPath);
        }

        /// <summary>
        /// Deletes recursively. I/O exceptions are logged as warnings, while other exception types
        /// propagate to the caller.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException exception)
            {
                Logger.WarnFormat(exception.Message);
            }
        }

        /// <summary>
        /// For WindowsCE targets every reference is added as-is. On other targets, a DLL with the
        /// same file name in the desktop folder is loaded and used instead; otherwise the reference
        /// is kept only if it targets the Compact Framework. For example, a non-CF reference with
        /// no desktop counterpart is left out of the project.
        /// </summary>
        private void CreateReferencedAssemblyFiles(ITarget currentTarget, ICompileUnit unit)
        {
            foreach (var assemblyFileName in unit.ReferencedAssemblies)
            {
                if (currentTarget.Id == TargetPlatform.WindowsCE)
                {
                    this.assemblyBinder.AddAssembly(assemblyFileName);
                    continue;
                }

                var assemblyName = Path.GetFileName(assemblyFileName.FullName);

                if (this.dllNameAndPathOnDesktop.Value.ContainsKey(assemblyName))
                {
                    var coreDll = Assembly.LoadFile(this.dllNameAndPathOnDesktop.Value[assemblyName]);
                    this.assemblyBinder.AddAssembly(new RemoteAssembly(coreDll));
                    continue;
                }

                if (assemblyFileName.TargetsCompactFramework)
                {
                    this.assemblyBinder.AddAssembly(assemblyFileName);
                }
            }
        }

        /// <summary>
        /// The explicit interface members below only forward to the protected virtual members, and
        /// DebuggerStepThrough keeps the debugger from stepping into these wrappers.
        /// </summary>
        [DebuggerStepThrough]
        bool IBuildService.Build(string projectName, IList<IProjectItem> projectItems)
        {
            return this.Build(projectName, projectItems);
        }

        void IBuildService.GenerateCode(IProjectItem projectItem, bool force)
        {
            this.GenerateCode(projectItem, force);
        }

        void IBuildService.GenerateResources(IProjectItem projectItem)
        {
            this.GenerateResources(projectItem);
        }

        CompilerResults IBuildService.BuildResult
        {
            [DebuggerStepThrough]
            get { return this.BuildResult; }
        }

        event EventHandler IBuildService.BuildStarted
        {
            [DebuggerStepThrough]
            add { this.BuildStarted += value; }
            [DebuggerStepThrough]
            remove { this.BuildStarted -= value; }
        }

        event EventHandler IBuildService.BuildCompleted
        {
            [DebuggerStepThrough]
            add { this.BuildCompleted += value; }
            [DebuggerStepThrough]
            remove { this.BuildCompleted -= value; }
        }

        event EventHandler<BuildFailedEventArgs> IBuildService.BuildFailed
        {
            [DebuggerStepThrough]
            add { this.BuildFailed += value; }
            [DebuggerStepThrough]
            remove { this.BuildFailed -= value; }
        }

        /// <summary>
        /// Unlike the other events, this one has no protected virtual wrapper and adds handlers
        /// directly to the backing field.
        /// </summary>
        event EventHandler IBuildService.ProjectItemBuildCompleted
        {
            add { this.projectItemBuildCompleted += value; }
            remove { this.projectItemBuildCompleted -= value; }
        }

        bool IBuildService.IsBuilding
        {
            [DebuggerStepThrough]
            get { return this.IsBuilding; }
        }
    }
}
