/*
 * Runs the IDE's build and publish workflow and offers it as IBuildService. A product strategy is
 * created when a project opens or its target is set, and dropped when the project closes. It does
 * the project creation, validation, compilation, publishing and cleanup. BuildTool orders the
 * project items, clears and fills the output and error list windows, and tracks the isBuilding
 * flag. It also raises the started, completed, failed, canceled and per-item events. BuildAsync
 * and PublishAsync both pass their compiler results to BuildResultErrorHandling, which stores them
 * as BuildResult and decides success, and the explicit interface members at the end forward to the
 * protected members.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using log4net;

using Core.Api.DI;
using Core.Api.ProjectTarget;
using Core.Api.Utilities;
using Core.Component.Engine.Design;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations;
using Peldevio.ApplicationFramework.Tools.Cabinet;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration;
using Peldevio.ApplicationFramework.Tools.Symbol;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenId;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager
{
    [PeldevioTool]
    public class BuildTool : ToolBaseIde, IBuildService
    {
        private const string MissingServiceMessage = "Service must not be null.";

        private readonly ILog log = LogManager.GetLogger(typeof(BuildTool));

        /// <summary>
        /// Read once when the type is initialized, this version string of the executing assembly is
        /// what GenerateSymbolDesignDataFile writes and IsVersionFileOutdatedAsync compares
        /// against.
        /// </summary>
        private static readonly string nExeVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        private readonly ILazy<IOutputWindowService> outputWindowLazy;

        private readonly ILazy<IErrorListService> errorListServiceLazy;

        private readonly ILazy<ITargetService> targetServiceLazy;

        private readonly ILazy<IWindowService> windowServiceLazy;

        private readonly ILazy<IWindowServiceIde> windowServiceIdeLazy;

        private readonly ILazy<IIDEOptionsService> optionsServiceLazy;

        private readonly ILazy<IInformationProgressService> informationProgressLazy;

        private readonly ILazy<IProjectManager> projectManagerLazy;

        /// <summary>
        /// Last results stored by BuildResultErrorHandling; null until the first build or publish
        /// finishes, which the BuildResult property hides from callers.
        /// </summary>
        private CompilerResults compilerResults;

        /// <summary>
        /// Backing delegates for the events; the protected virtual events add to and remove from
        /// them, and the methods below raise them directly.
        /// </summary>
        private EventHandler buildStartedEvent;

        private EventHandler buildCompletedEvent;

        private EventHandler projectItemBuildCompletedEvent;

        private EventHandler<BuildFailedEventArgs> buildFailedEvent;

        private EventHandler buildCanceledEvent;

        /// <summary>
        /// Set true by FireBuildStarted and back to false by BuildResultErrorHandling, OnFailure,
        /// OnCancellation and OnBuildFailed; exposed as IBuildService.IsBuilding.
        /// </summary>
        private bool isBuilding;

        /// <summary>
        /// Created in RegisterServices and cleaned up in OnProjectClosed, so RegisterServices must
        /// run before any project closes.
        /// </summary>
        private WPFToCFCodeGeneratorService wpfToCFCodeGeneratorService;

        /// <summary>
        /// Non-null only while a project is open: SetProductStrategy creates it and
        /// ClearProductStrategy drops it, so BuildAsync, PublishAsync, RequiresBuild and
        /// GetExecutablePath depend on a project having been opened or its target set first.
        /// </summary>
        private IProductStrategy productStrategy;

        private ILazy<ISystemGenerationService> systemGenerationServiceLazy;

        /// <summary>
        /// Creates an empty CompilerResults on first read so callers get a non-null value before
        /// any build; a later build or publish replaces it.
        /// </summary>
        protected virtual CompilerResults BuildResult => compilerResults ?? (compilerResults = new CompilerResults(null));

        protected virtual bool IsBuilding => isBuilding;

        private Window MainWindow => windowServiceLazy.Value.MainWindow;

        /// <summary>
        /// Resolves each service as a lazy and hands them to the private constructor, which asserts
        /// that none of them is null before storing them.
        /// </summary>
        public BuildTool() : this(
            GetServiceLazy<IOutputWindowService>(),
            GetServiceLazy<IErrorListService>(),
            GetServiceLazy<ITargetService>(),
            GetServiceLazy<IWindowService>(),
            GetServiceLazy<IWindowServiceIde>(),
            GetServiceLazy<IIDEOptionsService>(),
            GetServiceLazy<IInformationProgressService>(),
            GetServiceLazy<IProjectManager>(),
            GetServiceLazy<ISystemGenerationService>())
        {
        }

        private BuildTool(
            ILazy<IOutputWindowService> outputWindowLazy,
            ILazy<IErrorListService> errorListServiceLazy,
            ILazy<ITargetService> targetServiceLazy,
            ILazy<IWindowService> windowServiceLazy,
            ILazy<IWindowServiceIde> windowServiceIdeLazy,
            ILazy<IIDEOptionsService> optionsServiceLazy,
            ILazy<IInformationProgressService> informationProgressLazy,
            ILazy<IProjectManager> projectManagerLazy,
            ILazy<ISystemGenerationService> systemGenerationServiceLazy)
        {
            Assert.IsNotNull(outputWindowLazy, MissingServiceMessage);
            Assert.IsNotNull(errorListServiceLazy, MissingServiceMessage);
            Assert.IsNotNull(targetServiceLazy, MissingServiceMessage);
            Assert.IsNotNull(windowServiceLazy, MissingServiceMessage);
            Assert.IsNotNull(windowServiceIdeLazy, MissingServiceMessage);
            Assert.IsNotNull(optionsServiceLazy, MissingServiceMessage);
            Assert.IsNotNull(informationProgressLazy, MissingServiceMessage);
            Assert.IsNotNull(projectManagerLazy, MissingServiceMessage);
            Assert.IsNotNull(systemGenerationServiceLazy, MissingServiceMessage);

            this.outputWindowLazy = outputWindowLazy;
            this.errorListServiceLazy = errorListServiceLazy;
            this.targetServiceLazy = targetServiceLazy;
            this.windowServiceLazy = windowServiceLazy;
            this.windowServiceIdeLazy = windowServiceIdeLazy;
            this.optionsServiceLazy = optionsServiceLazy;
            this.informationProgressLazy = informationProgressLazy;
            this.projectManagerLazy = projectManagerLazy;
            this.systemGenerationServiceLazy = systemGenerationServiceLazy;
        }

        #region Event Overrides

        protected virtual event EventHandler BuildStarted
        {
            add => buildStartedEvent += value;

            remove => buildStartedEvent -= value;
        }

        protected virtual event EventHandler BuildCompleted
        {
            add => buildCompletedEvent += value;

            remove => buildCompletedEvent -= value;
        }

        protected virtual event EventHandler<BuildFailedEventArgs> BuildFailed
        {
            add => buildFailedEvent += value;

            remove => buildFailedEvent -= value;
        }

        protected virtual event EventHandler BuildCanceled
        {
            add => buildCanceledEvent += value;

            remove => buildCanceledEvent -= value;
        }

        #endregion Event Overrides

        #region IBuildService Methods
        /// <summary>
        /// Builds a generator from the target service's current target info and target, then
        /// regenerates the item's resources with overwrite set, so existing generated resources are
        /// replaced.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.SpacingRules",
            "SA1009:ClosingParenthesisMustBeSpacedCorrectly", Justification = "Reviewed. Suppression is OK here.")]
        protected virtual void GenerateResources(IProjectItem projectItem)
        {
            var currentTargetInfo = targetServiceLazy.Value.CurrentTargetInfo;
            var currentTarget = targetServiceLazy.Value.CurrentTarget;
            var codeGenerator = new RenderableControlResourcesGenerator(currentTargetInfo, currentTarget);
            codeGenerator.GenerateResources(projectItem, overwrite: true);
        }

        /// <summary>
        /// Creates or refreshes the item's code file for the current target, passing force straight
        /// to CreateCodeFile; the progress task opened here is disposed when the using block ends,
        /// also when generation throws.
        /// </summary>
        protected virtual void GenerateCode(IProjectItem projectItem, bool force = false)
        {
            using (var progress = informationProgressLazy.Value.BeginTask(string.Format(TextsIde.GeneratingCodeFor, projectItem.Name)))
            {
                var currentTargetInfo = targetServiceLazy.Value.CurrentTargetInfo;
                var currentTarget = targetServiceLazy.Value.CurrentTarget;
                var fileGenerator = new CodeFileGenerator(currentTargetInfo, currentTarget);
                fileGenerator.CreateCodeFile(projectItem, force);
            }
        }

        /// <summary>
        /// Full build: prepares the windows and item order, then runs the strategy steps of project
        /// creation, pre-build validation, compile and, on an error-free compile, post-build
        /// validation and the version file. The first tuple value is true only when
        /// BuildResultErrorHandling finds no errors; the second is true only for user cancellation.
        /// Steps before the inner try are outside its catches, so their exceptions reach the
        /// caller, though the finally block still runs.
        /// </summary>
        protected async Task<(bool isBuildSucceeded, bool isFailureOrUserCancellation)> BuildAsync(
            string projectName,
            IList<IProjectItem> projectItems)
        {
            // Read by the finally block: only cancellation sets it, so validation failures and
            // other exceptions still lead to the error list being opened.
            var isFailureOrUserCancellation = false;

            try
            {
                this.outputWindowLazy.Value.Print(TextsIde.PreparingBuild);

                this.log.Debug(TextsIde.EnteredBuildAsync);

                var success = false;

                // Clearing first keeps entries from an earlier build out of the error list that
                // the finally block checks.
                this.ClearToolWindows();

                this.FireBuildStarted();

                // Loaded designer items come first, then other items, with the symbol storage item
                // and the project last; see OrderProjectItems.
                projectItems = this.OrderProjectItems(projectItems);

                // Writes the screen IDs XML file before the strategy creates the project from the
                // ordered items.
                this.CreateScreenIDs();

                var currentProject = this.projectManagerLazy.Value.Project;

                try
                {
                    // A strategy step that reports user cancellation by OperationCanceledException
                    // lands in the first catch below.
                    this.productStrategy.WithCancellation()
                                   .SetProjectName(projectName);

#pragma warning disable S1121 // Assignments should not be made from within sub-expressions
#pragma warning disable SA1130 // Use lambda syntax
#pragma warning disable SA1405 // Debug.Assert should provide message text

                    await this.productStrategy.CreateProjectAsync(currentProject, projectItems);

#pragma warning restore SA1405 // Debug.Assert should provide message text
#pragma warning restore SA1130 // Use lambda syntax
#pragma warning restore S1121 // Assignments should not be made from within sub-expressions

                    this.productStrategy.ValidateProjectPreBuild();

#pragma warning disable SA1130 // Use lambda syntax

                    // Compiler errors arrive in the returned results and are checked here rather
                    // than caught as exceptions.
                    var compilerResults = await this.productStrategy.BuildAsync(currentProject);

#pragma warning restore SA1130 // Use lambda syntax

                    // Post-build validation and the version file run only after an error-free
                    // compile; with errors, BuildResultErrorHandling still lists them and raises
                    // BuildFailed.
                    if (!compilerResults.Errors.HasErrors)
                    {
                        this.productStrategy.ValidateProjectPostBuild();
#pragma warning disable SA1130 // Use lambda syntax
                        await this.GenerateSymbolDesignDataFile(currentProject);
#pragma warning restore SA1130 // Use lambda syntax
                    }

                    success = this.BuildResultErrorHandling(compilerResults);
                    return (success, isFailureOrUserCancellation);
                }
                catch (OperationCanceledException)
                {
                    this.OnCancellation(TextsIde.UserAbortedBuild);
                    isFailureOrUserCancellation = true;
                    return (false, isFailureOrUserCancellation);
                }
                catch (Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations.BuildValidationException exception)
                {
                    // This exception was thrown for a user validation error
                    this.OnFailure(TextsIde.BuildFailed, new BuildFailedEventArgs(BuildFailedVariant.Default), exception);
                    // A validation failure marks the project as having a build error and reports
                    // failure through OnFailure, and the first tuple value returned here is false.
                    currentProject.SetBuildError(true);
                    return (false, isFailureOrUserCancellation);
                }
                catch (Exception exception)
                {
                    // Adding the message as an error entry makes the error list non-empty, so the
                    // finally block opens it for this failure too.
                    this.errorListServiceLazy.Value.AddNewCompilerError(exception.Message, isWarning: false);

                    this.OnFailure(TextsIde.BuildFailed, new BuildFailedEventArgs(BuildFailedVariant.SameDomain), exception);
                    return (false, isFailureOrUserCancellation);
                }
            }
            finally
            {
                // Skipped on cancellation; otherwise the error list opens whenever it holds any
                // entries, such as compiler errors, warnings or the exception message added above.
                if (!isFailureOrUserCancellation)
                {
                    this.OpenErrorListWindow();
                }

                // Cleanup runs on every exit path, including cancellation and exceptions thrown
                // before the inner try.
                this.productStrategy.Cleanup();
            }
        }

        /// <summary>
        /// Publishes the open project to toFolder through the strategy. Unlike BuildAsync it raises
        /// no BuildStarted and opens no error list; an unexpected exception is only logged and
        /// gives false without a BuildFailed event, while cancellation goes through OnCancellation.
        /// </summary>
        protected async Task<bool> PublishAsync(string toFolder)
        {
            this.ClearToolWindows();

            try
            {
                var targetProject = this.projectManagerLazy.Value.Project;

                var compilerResults = await this.productStrategy
                                     .WithCancellation()
                                     .PublishAsync(targetProject, toFolder);

                return this.BuildResultErrorHandling(compilerResults);
            }
            catch (OperationCanceledException)
            {
                this.OnCancellation(TextsIde.UserAbortedPublish);
                return false;
            }
            catch (Exception exception)
            {
                this.log.Error(TextsIde.BuildFailed, exception);
                return false;
            }
            finally
            {
                this.productStrategy.Cleanup();
            }
        }

        /// <summary>
        /// True when there is no usable executable: a null or whitespace path from the strategy, or
        /// a path whose file does not exist; only a non-blank path to an existing file gives false.
        /// </summary>
        protected bool RequiresBuild()
        {
            var executablePath = this.productStrategy.GetExecutablePath();

            if (!string.IsNullOrWhiteSpace(executablePath))
            {
                return File.Exists(executablePath) is false;
            }

            return true;
        }

        protected string GetExecutablePath()
        {
            return this.productStrategy.GetExecutablePath();
        }

        #endregion IBuildService Methods

        #region Functionality Methods

        /// <summary>
        /// Sets isBuilding before raising BuildStarted so handlers already see IsBuilding as true.
        /// </summary>
        protected virtual void FireBuildStarted()
        {
            this.isBuilding = true;
            this.buildStartedEvent.Fire(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called from both TargetInfoSet and ProjectOpened; the early return keeps the second
        /// event from creating another strategy and subscribing twice.
        /// </summary>
        private void SetProductStrategy(ILazy<ISystemGenerationService> systemGenerationServiceLazy)
        {
            if (this.productStrategy is not null)
            {
                return;
            }

            this.productStrategy = new PeldevioProductStrategy();

            this.productStrategy.ProjectItemCompleted += this.OnFireProjectItemBuildCompleted;
        }

        /// <summary>
        /// Unsubscribes before dropping the reference so the old strategy no longer forwards item
        /// completions; does nothing when no strategy exists.
        /// </summary>
        private void ClearProductStrategy()
        {
            if (this.productStrategy is null)
            {
                return;
            }

            this.productStrategy.ProjectItemCompleted -= this.OnFireProjectItemBuildCompleted;
            this.productStrategy = null;
        }

        /// <summary>
        /// Stores results for BuildResult, sends every compiler entry to the error list and clears
        /// isBuilding. When any entry is an error it raises BuildFailed with the SameDomain variant
        /// and returns false; otherwise, even with warnings only, it raises BuildCompleted and
        /// returns true.
        /// </summary>
        private bool BuildResultErrorHandling(CompilerResults results)
        {
            // Within this if statement, we will handle any errors that may be on the current build results
            // Return parameter true means continue on the build work flow (GenerateCode, Compile, Package, etc.), false shut down the build
            this.errorListServiceLazy.Value.Add(results.Errors);
            this.isBuilding = false;
            this.compilerResults = results;

            if (results.Errors.HasErrors)
            {
                this.buildFailedEvent?.Invoke(this, new BuildFailedEventArgs(BuildFailedVariant.SameDomain));
                return false;
            }

            this.buildCompletedEvent?.Invoke(this, EventArgs.Empty);
            this.log.Debug(TextsIde.BuildCompleteWithWarnings);
            return true;
        }

        /// <summary>
        /// Logs the failure, clears isBuilding and raises BuildFailed with the caller's variant:
        /// BuildAsync passes Default for validation errors and SameDomain for other exceptions.
        /// </summary>
        protected virtual void OnFailure(string message, BuildFailedEventArgs args, Exception ex)
        {
            this.log.Error(message, ex);
            this.isBuilding = false;
            this.buildFailedEvent?.Invoke(this, args);
        }

        /// <summary>
        /// The output window gets the build-aborted text and message goes to the info log;
        /// isBuilding is cleared before BuildCanceled is raised so handlers see the build as over.
        /// </summary>
        protected virtual void OnCancellation(string message)
        {
            // Report this message in the output windows.
            this.outputWindowLazy.Value.Print(TextsIde.UserAbortedBuild);

            this.log.Info(message);

            this.isBuilding = false;
            this.buildCanceledEvent?.Invoke(this, EventArgs.Empty);
        }

        #endregion Functionality Methods

        #region Event Handlers

        /// <summary>
        /// Cleans up the generator service and drops the strategy, so build and publish calls need
        /// a project opened again afterwards.
        /// </summary>
        private void OnProjectClosed(object sender, EventArgs e)
        {
            this.wpfToCFCodeGeneratorService.CleanUp();
            this.ClearProductStrategy();
        }

        private void OnProjectOpened(object sender, EventArgs e)
        {
            this.SetProductStrategy(this.systemGenerationServiceLazy);
        }

        /// <summary>
        /// Re-raises the strategy's per-item completion with the finished project item as sender
        /// and empty arguments.
        /// </summary>
        private void OnFireProjectItemBuildCompleted(object sender, ProjectItemEventArgs e)
        {
            this.projectItemBuildCompletedEvent.Fire(e.ProjectItem, EventArgs.Empty);
        }

        /// <summary>
        /// Clears isBuilding and raises BuildFailed with the Default variant.
        /// </summary>
        private void OnBuildFailed(object sender, EventArgs e)
        {
            this.isBuilding = false;

            this.buildFailedEvent?.Invoke(this, new BuildFailedEventArgs(BuildFailedVariant.Default));
        }

        /// <summary>
        /// Shows the error list only when it holds entries, so a build with no entries leaves it
        /// closed.
        /// </summary>
        private void OpenErrorListWindow()
        {
            if (this.errorListServiceLazy.Value.Items.Any())
            {
                this.ShowErrorListWindow();
            }
        }

        private void ShowErrorListWindow()
        {
            var errorListToolWin = GetToolWindow(TextsIde.ErrorList);
            errorListToolWin.Show();
        }

        /// <summary>
        /// Matches tool windows by exact title and returns null when none matches.
        /// </summary>
        private IToolWindow GetToolWindow(string title)
        {
            return this.windowServiceIdeLazy.Value.ToolWindows.FirstOrDefault(a => a.Title == title);
        }

        /// <summary>
        /// Clears the output and error list windows and closes the on-screen keyboard, skipping
        /// that step when KeyboardHelperFactory has no helper.
        /// </summary>
        private void ClearToolWindows()
        {
            this.outputWindowLazy.Value.Clear();
            this.errorListServiceLazy.Value.Clear();
            this.CloseKeyboard();
        }

        private void CreateScreenIDs()
        {
            ScreenIDsXmlFileWriter screenIdsXmlFileWriter = new ScreenIDsXmlFileWriter();
            screenIdsXmlFileWriter.CreateScreenIDXmlFile();
        }

        /// <summary>
        /// Designer items come first, loaded before unloaded and then by DependentUpon, followed by
        /// non-designer items in input order. The symbol storage item, if any, then moves to the
        /// end, and the first IProject moves behind it. Example: [P project, C plain, B unloaded
        /// designer, A loaded designer] gives [A, B, C, P], and adding a symbol storage item S
        /// gives [A, B, C, S, P]. First throws InvalidOperationException when no item is an
        /// IProject.
        /// </summary>
        private IList<IProjectItem> OrderProjectItems(IList<IProjectItem> projectItems)
        {
            var cfgFile = projectItems.OfType<IDesignerProjectItem>().OrderByDescending(a => a.IsLoaded).ThenBy(a => a.DependentUpon)
                .Cast<IProjectItem>().ToList();
            cfgFile.AddRange(projectItems.Where(a => a is not IDesignerProjectItem));
            var symbolStorageProjItem = cfgFile.OfType<IDesignerProjectItem>().FirstOrDefault(a => a.DesignerType == typeof(SymbolStorageItem));

            if (symbolStorageProjItem != null)
            {
                cfgFile.Remove(symbolStorageProjItem);
                cfgFile.Add(symbolStorageProjItem);
            }

            var project = cfgFile.First(prj => prj is IProject);

            cfgFile.Remove(project);
            cfgFile.Add(project);

            return cfgFile;
        }

        /// <summary>
        /// From another thread it calls itself on the main window's dispatcher and waits for it; on
        /// the UI thread it sets IsEnabled only when the value changes, and without a main window
        /// it does nothing.
        /// </summary>
        private void SetMainWindowEnabled(bool isEnabled)
        {
            if (this.MainWindow == null)
            {
                return;
            }

            if (!this.MainWindow.CheckAccess())
            {
                this.MainWindow.Dispatcher.Invoke(new Action<bool>(this.SetMainWindowEnabled), isEnabled);
                return;
            }

            if (this.MainWindow.IsEnabled != isEnabled)
            {
                this.MainWindow.IsEnabled = isEnabled;
            }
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
        /// Writes the assembly version into the project folder file named by
        /// DontRemoveDeletedSignFileName whenever that file is missing or its text differs, so the
        /// file is rewritten only after a version change.
        /// </summary>
        private async Task GenerateSymbolDesignDataFile(IProject currentProject)
        {
            var mySimpleTextFile = new FileInfo(Path.Combine(currentProject.FolderPath, ProjectUtilities.DontRemoveDeletedSignFileName));

            if (await IsVersionFileOutdatedAsync(mySimpleTextFile.FullName))
            {
                // CreateText overwrites any existing content and WriteAsync adds no newline, so
                // the next comparison reads back exactly nExeVersion.
                using (var writer = File.CreateText(mySimpleTextFile.FullName))
                {
                    await writer.WriteAsync(nExeVersion);
                }
            }
        }

        /// <summary>
        /// Compares the whole file text with nExeVersion exactly; a missing file, a different
        /// version or any extra character such as a trailing newline counts as outdated.
        /// </summary>
        private static async Task<bool> IsVersionFileOutdatedAsync(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return true;
            }

            using (var reader = new StreamReader(filePath))
            {
                return await reader.ReadToEndAsync() != nExeVersion;
            }
        }

        #endregion Event Handlers

        #region Service Methods

        /// <summary>
        /// Adds the code-modifiers extender provider whenever the extender provider type service is
        /// lazily created. It then registers the generator instance that OnProjectClosed later
        /// cleans up, registers IBuildService, and registers the files and cabinet handlers through
        /// factories.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

#pragma warning disable SA1130 // Use lambda syntax
            ToolBase.InterceptLazyServiceCreated<Core.Component.Engine.Design.IExtenderProviderTypeService>(
                service =>
                {
                    service.AddExtenderProviderType(typeof(CodeModifiersExtenderProvider));
                });
#pragma warning restore SA1130 // Use lambda syntax

            this.wpfToCFCodeGeneratorService = new WPFToCFCodeGeneratorService();
            this.RegisterService<IWPFToCFCodeGeneratorService>(this.wpfToCFCodeGeneratorService);

            this.RegisterService(typeof(IBuildService));

#pragma warning disable SA1130 // Use lambda syntax
            this.RegisterServiceLazy<IBuildFilesHandler>(() => new BuildFilesHandler());
#pragma warning restore SA1130 // Use lambda syntax
            this.RegisterServiceLazy<ICabinetHandler>(() => new CabinetHandler());
        }

        /// <summary>
        /// TargetInfoSet and ProjectOpened both lead to OnProjectOpened, which SetProductStrategy
        /// guards against repeats, while ProjectClosed drops the strategy; build options are added
        /// to the IDE options here.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this.projectManagerLazy.Value.TargetInfoSet += this.OnProjectOpened;
            this.Name = "BuildTool";
            this.projectManagerLazy.Value.ProjectClosed += this.OnProjectClosed;
            this.projectManagerLazy.Value.ProjectOpened += this.OnProjectOpened;
            this.optionsServiceLazy.Value.AddOption<BuildOptions>();
        }

        protected override void Run()
        {
            base.Run();
        }

        #endregion Service Methods

        #region IBuildService implementations

        /// <summary>
        /// Interface members forward to the protected members; events go through the protected
        /// virtual events, except ProjectItemBuildCompleted, which uses its backing field directly.
        /// </summary>
        Task<(bool, bool)> IBuildService.BuildAsync(string projectName, IList<IProjectItem> projectItems)
        {
            return BuildAsync(projectName, projectItems);
        }

        Task<bool> IBuildService.PublishAsync(string toFolder)
        {
            return PublishAsync(toFolder);
        }

        void IBuildService.Build(string projectName, IList<IProjectItem> projectItems)
        {
            _ = BuildAsync(projectName, projectItems); // the result comes through BuildCompleted/BuildFailed
        }

        void IBuildService.GenerateCode(IProjectItem projectItem)
        {
            GenerateCode(projectItem);
        }

        void IBuildService.GenerateCode(IProjectItem projectItem, bool force)
        {
            GenerateCode(projectItem, force);
        }

        void IBuildService.GenerateResources(IProjectItem projectItem)
        {
            GenerateResources(projectItem);
        }

        bool IBuildService.RequiresBuild()
        {
            return RequiresBuild();
        }

        string IBuildService.GetExecutablePath()
        {
            return GetExecutablePath();
        }

        CompilerResults IBuildService.BuildResult => BuildResult;

        event EventHandler IBuildService.BuildStarted
        {
            add => BuildStarted += value;

            remove => BuildStarted -= value;
        }

        event EventHandler IBuildService.BuildCompleted
        {
            add => BuildCompleted += value;

            remove => BuildCompleted -= value;
        }

        event EventHandler<BuildFailedEventArgs> IBuildService.BuildFailed
        {
            add => BuildFailed += value;

            remove => BuildFailed -= value;
        }

        event EventHandler IBuildService.ProjectItemBuildCompleted
        {
            add => projectItemBuildCompletedEvent += value;

            remove => projectItemBuildCompletedEvent -= value;
        }

        event EventHandler IBuildService.BuildCanceled
        {
            add => BuildCanceled += value;

            remove => BuildCanceled -= value;
        }

        bool IBuildService.IsBuilding => IsBuilding;

        #endregion IBuildService implementations
    }
}
