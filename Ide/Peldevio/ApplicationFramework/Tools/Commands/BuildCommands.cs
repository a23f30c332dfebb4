/*
 * Turns IDE build, run, simulate, debug, download, export and upload commands into calls on
 * project, build, transfer and debugger services. Most commands first run a build through
 * CanBuildAsync and go on only when its result passes IsProjectValidForBuild. Test and production
 * builds first settle where a locally hosted project keeps its database, then build inside a
 * progress task. If those builds fail, the project's production flag is reset to the value the
 * constructor copied into the project builder. Build failures raised by the build service are
 * shown on the UI thread as a warning, followed by the error list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using Core.Api.Utilities;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Help;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MessageBox;
using Peldevio.ApplicationFramework.Tools.Storage;
using Core.Api.ProjectTarget;
using System.Windows.Forms;
using IWindowService = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindowService;
using Assertion = Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    public partial class BuildCommands
    {
        /// <summary>
        /// Shared logger; the test and production build commands log caught exceptions here at Info
        /// level rather than rethrowing them.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(BuildCommands));

        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IRegistrationService> registrationService;
        private readonly ILazy<IBuildService> buildService;
        private readonly ILazy<ITransferClientViewService> transferClientViewService;
        private readonly ILazy<ITargetService> targetServiceLazy;
        private readonly ILazy<IDebuggerService> debuggerServiceLazy;
        private readonly ILazy<IWindowService> windowServiceLazy;
        private readonly ILazy<IProjectBuilder> projectBuilderLazy;
        private readonly ILazy<IInformationProgressService> informationProgressServiceLazy;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        /// <summary>
        /// Written by the test and production build commands just before the build starts.
        /// </summary>
        private bool isBuildTest;

        /// <summary>
        /// Resolves every dependency lazily from the service container and delegates to the
        /// internal constructor.
        /// </summary>
        public BuildCommands() : this(
            ServiceContainerCF.GetServiceLazy<IProjectManager>(),
            ServiceContainerCF.GetServiceLazy<IRegistrationService>(),
            ServiceContainerCF.GetServiceLazy<IBuildService>(),
            ServiceContainerCF.GetServiceLazy<ITransferClientViewService>(),
            ServiceContainerCF.GetServiceLazy<ITargetService>(),
            ServiceContainerCF.GetServiceLazy<IDebuggerService>(),
            ServiceContainerCF.GetServiceLazy<IWindowService>(),
            ServiceContainerCF.GetServiceLazy<IProjectBuilder>(),
            ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
            ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        /// <summary>
        /// Reads lazy Value for the build service, project manager and project builder while
        /// constructing. Those services, and a loaded project, must therefore already exist.
        /// </summary>
        internal BuildCommands(
            ILazy<IProjectManager> projectManager,
            ILazy<IRegistrationService> registrationService,
            ILazy<IBuildService> buildService,
            ILazy<ITransferClientViewService> transferClientViewService,
            ILazy<ITargetService> targetServiceLazy,
            ILazy<IDebuggerService> debuggerService,
            ILazy<IWindowService> windowService,
            ILazy<IProjectBuilder> projectBuilderLazy,
            ILazy<IInformationProgressService> informationProgressServiceLazy,
            ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            Assertion.Assert.IsNotNull(projectManager);
            this.projectManager = projectManager;

            Assertion.Assert.IsNotNull(registrationService);
            this.registrationService = registrationService;

            Assertion.Assert.IsNotNull(buildService);
            this.buildService = buildService;

            Assertion.Assert.IsNotNull(transferClientViewService);
            this.transferClientViewService = transferClientViewService;

            Assertion.Assert.IsNotNull(targetServiceLazy);
            this.targetServiceLazy = targetServiceLazy;

            Assertion.Assert.IsNotNull(debuggerService);
            this.debuggerServiceLazy = debuggerService;

            Assertion.Assert.IsNotNull(windowService);
            this.windowServiceLazy = windowService;

            Assertion.Assert.IsNotNull(projectBuilderLazy);
            this.projectBuilderLazy = projectBuilderLazy;

            // The progress service and message box service are not asserted, unlike the other
            // dependencies.
            this.informationProgressServiceLazy = informationProgressServiceLazy;

            this.messageBoxService = messageBoxService;

            // Subscribing resolves the build service now, so failures are reported for this
            // instance's whole lifetime.
            SubscribeBuildFailed();

            // Copies the project's production flag into the builder. RestoreProductionMode later
            // writes this copy back after a failed test or production build.
            this.projectBuilderLazy.Value.IsProductionMode = this.projectManager.Value.Project.IsProductionMode;
        }

        /// <summary>
        /// True only when building is enabled by registration, the project is neither running nor
        /// starting, and no build is in progress.
        /// </summary>
        public bool IsBuildPossible
        {
            get
            {
                return registrationService.Value.IsBuildEnabled
                       && !projectManager.Value.IsProjectRunning
                       && !projectManager.Value.IsProjectStarting
                       && !buildService.Value.IsBuilding;
            }
        }

        /// <summary>
        /// Checks TerminalDescription for null before casting, so a target without a terminal
        /// description yields false rather than a failed cast.
        /// </summary>
        public bool IsProjectPC
        {
            get
            {
                return targetServiceLazy.Value.CurrentTargetInfo.TerminalDescription != null
                       && targetServiceLazy.Value.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>().IsPC;
            }
        }

        public async Task RebuildAsync()
        {
            await projectManager.Value.RebuildProjectAsync();
        }

        public async Task BuildAsync()
        {
            await projectManager.Value.BuildProjectAsync(true);
        }

        public Task RunAsync()
        {
            return RunInternalAsync(false);
        }

        public Task SimulateAsync()
        {
            return RunInternalAsync(true);
        }

        /// <summary>
        /// Opens the upload view only when the build is allowed and succeeded. Unlike running, it
        /// does not also check the error list or the project's BuildError flag.
        /// </summary>
        public async Task UploadFromTerminalAsync()
        {
            var (canBuild, buildSucceeded) = await CanBuildAsync();
            if (canBuild && buildSucceeded)
            {
                await ShowUploadFromTargetAsync();
            }
        }

        /// <summary>
        /// Marks the project root dirty and hides script panes before building.
        /// </summary>
        public async Task DebugAsync()
        {
            if (projectManager.Value.Project != null)
            {
                projectManager.Value.Project.SetProjectRootDirty();
            }
            
            if (projectManager.Value.Project != null)
            {
                ((IProjectItem)projectManager.Value.Project).HideScriptPanes();
            }

            // Only the "can build" half of the result is used, so the debugger opens even when the
            // build itself failed.
            var (fireBeginCommand, _) = await CanBuildAsync();
            if (fireBeginCommand)
            {
                await ShowDebuggerAsync();
            }
        }

        /// <summary>
        /// Download and export pass isOnlyDownload as true to the build and run only after
        /// IsProjectValidForBuild passes.
        /// </summary>
        public async Task DownloadAsync()
        {
            await CanBuildAsync(ShowDownloadToTargetAsync, true);
        }

        public async Task ExportAsync()
        {
            await CanBuildAsync(ExportProjectAsync, true);
        }

        public async Task TestBuildAsync()
        {
            // Cancelling the storage-location question aborts before any progress task or build
            // starts.
            if (!CheckSdCardAvailable())
            {
                return;
            }

            try
            {
                // The progress task is disposed when the block ends, whether the build passes,
                // fails or throws.
                using (informationProgressServiceLazy.Value.BeginTask(string.Format(TextsIde.BuildingProject, CommandTextsIde.TestBuildTitle), true, null, true))
                {
                    isBuildTest = false;
                    UpdatePublishPackageState();
                    // A false result means the build did not pass validation, so the production
                    // flag is restored and the project saved.
                    if (!await CanBuildAsync(projectBuilderLazy.Value.TestBuildAsync))
                    {
                        RestoreProductionMode();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info(e);
            }
        }

        public async Task ProductionBuildAsync()
        {
            if (!CheckSdCardAvailable())
            {
                return;
            }

            try
            {
                using (informationProgressServiceLazy.Value.BeginTask(string.Format(TextsIde.BuildingProject, CommandTextsIde.ProductionBuildTitle), true, null, true))
                {
                    isBuildTest = true;
                    UpdatePublishPackageState();
                    if (!await CanBuildAsync(projectBuilderLazy.Value.ProductionBuildAsync))
                    {
                        RestoreProductionMode();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info(e);
            }
        }

        /// <summary>
        /// Asks at most once per project for its database location: other storage providers, or a
        /// location already chosen, pass straight through. Yes selects the SD card, No selects
        /// internal storage, and Cancel returns false.
        /// </summary>
        private bool CheckSdCardAvailable()
        {
            var settings = projectManager.Value.Project.StorageProviderSettings as LocallyHostedProjectStorageProviderSettings;
            if (null == settings)
            {
                return true;
            }

            if (settings.LocationHasBeenChoosenBeforeTransfer)
            {
                return true;
            }

            var result = ShowWhereToSaveDatabaseMessage(settings.StorageLocationIsSdCard);
            if (result == DialogResult.Cancel)
            {
                return false;
            }

            var storageLocationIsSdCard = result == DialogResult.Yes;
            settings.LocationHasBeenChoosenBeforeTransfer = true;
            settings.StorageLocationIsSdCard = storageLocationIsSdCard;
            // Assigns the settings object back to the project after changing it.
            projectManager.Value.Project.StorageProviderSettings = settings;

            return true;
        }

        /// <summary>
        /// The explanation text matches the current location. Yes and No are relabelled as the two
        /// storage choices, and the result is converted to a Windows Forms DialogResult for
        /// CheckSdCardAvailable.
        /// </summary>
        private DialogResult ShowWhereToSaveDatabaseMessage(bool initialValueIsSd)
        {
            TextBlock content = new TextBlock() { TextWrapping = System.Windows.TextWrapping.Wrap };
            string explanationText;
            if (initialValueIsSd)
            {
                explanationText = TextsIde.SelectDatabaseLocationTextSd;
            }
            else
            {
                explanationText = TextsIde.SelectDatabaseLocationTextInternal;
            }
            content.Inlines.Add(new System.Windows.Documents.Run(explanationText + "<LineBreak/>"));
            Hyperlink link = new Hyperlink(new System.Windows.Documents.Run(TextsIde.ReadMore));
            link.NavigateUri = new Uri("https://docs.example/app/build-aps/aps-hmi-backup-transfer/");
            link.TextDecorations = null;
            // Clicking the link launches help through HelpLauncher.
            link.RequestNavigate += delegate (object sendeer, RequestNavigateEventArgs arg) { new HelpLauncher().LaunchHelp("docs.example"); };
            content.Inlines.Add(link);
            return this.messageBoxService.Value.ShowContent(content, TextsIde.SelectDatabaseLocationCaption, PeldevioMessageBoxButtons.YesNoCancel, PeldevioMessageBoxIcon.None, false, new ButtonTexts() { Yes = TextsIde.SaveToSdCard, No = TextsIde.SaveToInternalStorage }).Convert();
        }

        /// <summary>
        /// Writes and saves only when the flag actually changes, which avoids a save when the value
        /// is already right.
        /// </summary>
        private void SetProductionMode(bool isProductionMode)
        {
            if (projectManager.Value.Project.IsProductionMode != isProductionMode)
            {
                projectManager.Value.Project.IsProductionMode = isProductionMode;
                projectManager.Value.SaveProject();
            }
        }

        private void RestoreProductionMode()
        {
            projectManager.Value.Project.IsProductionMode = projectBuilderLazy.Value.IsProductionMode;
            projectManager.Value.SaveProject();
        }

        public void UploadDatabase()
        {
            ShowDatabaseBackup();
        }

        public void FetchFiles()
        {
            ShowFetchFiles();
        }

        /// <summary>
        /// Runs or simulates only after a build that is allowed, succeeded and left no errors.
        /// </summary>
        private async Task RunInternalAsync(bool isSimulation)
        {
            var (canBuild, buildSucceeded) = await CanBuildAsync();
            if (IsProjectValidForBuild(canBuild, buildSucceeded))
            {
                await projectManager.Value.RunProjectAsync(isSimulation);
            }
        }

        /// <summary>
        /// All four must hold. A build reported as successful is still rejected if the build result
        /// lists errors or the project's BuildError flag is set.
        /// </summary>
        private bool IsProjectValidForBuild(bool canBuild, bool buildSucceeded)
        {
            return canBuild && buildSucceeded
                   && !buildService.Value.BuildResult.Errors.HasErrors
                   && !projectManager.Value.Project.BuildError;
        }

        /// <summary>
        /// Returns (canBuild, buildSucceeded). A build result of (true, false) becomes (true,
        /// true), because Item2 is negated into canBuild and Item1 becomes buildSucceeded. A
        /// refused CanBuildProjectAsync gives (false, false) without building.
        /// </summary>
        private async Task<(bool, bool)> CanBuildAsync(bool isOnlyDownload = false)
        {
            if (!await projectManager.Value.CanBuildProjectAsync())
            {
                return (false, false);
            }

            var buildResult = await projectManager.Value.BuildProjectAsync(isOnlyDownload);
            return (!buildResult.Item2, buildResult.Item1);
        }

        /// <summary>
        /// Builds, then awaits the given action only if IsProjectValidForBuild passes. The return
        /// value tells callers whether the action ran.
        /// </summary>
        private async Task<bool> CanBuildAsync(Func<Task> executable, bool isOnlyDownload = false)
        {
            var result = await CanBuildAsync(isOnlyDownload);

            if (!IsProjectValidForBuild(result.Item1, result.Item2))
            {
                return false;
            }

            await executable();

            return true;
        }

        private async Task ShowDebuggerAsync()
        {
            debuggerServiceLazy.Value.ShowDebugger();
            await Task.CompletedTask;
        }

        private void ShowDatabaseBackup()
        {
            transferClientViewService.Value.ShowDatabaseBackup();
        }

        private void ShowFetchFiles()
        {
            transferClientViewService.Value.ShowFetchFiles();
        }

        private async Task ShowDownloadToTargetAsync()
        {
            transferClientViewService.Value.ShowDowloadToTarget();
        }

        /// <summary>
        /// Opens the upload view directly on the UI thread, or marshals the call there
        /// synchronously from any other thread.
        /// </summary>
        private async Task ShowUploadFromTargetAsync()
        {
            if (!PeldevioApplication.InvokeRequired)
            {
                transferClientViewService.Value.ShowUploadFromTarget();
            }
            else
            {
                PeldevioApplication.InvokeSynchronized(() => transferClientViewService.Value.ShowUploadFromTarget());
            }
        }

        private async Task ExportProjectAsync()
        {
            await projectManager.Value.ExportProjectAsync();
        }

        private void SubscribeBuildFailed()
        {
            buildService.Value.BuildFailed += OnBuildFailed;
        }

        /// <summary>
        /// Raised by the build service on any thread; NotifyUserForBuildFailed handles the thread
        /// switch.
        /// </summary>
        private void OnBuildFailed(object sender, BuildFailedEventArgs e)
        {
            NotifyUserForBuildFailed();
        }

        /// <summary>
        /// Fetches the message box service without the lazy field and skips the message if no
        /// service is registered. It then activates the main window and opens the error list.
        /// </summary>
        private void ShowGeneratorResult()
        {
            var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

            if (messageBoxService != null)
            {
                messageBoxService.Show(
                    TextsIde.ErrorMessageOnBuildError,
                    TextsIde.BuildFailedHeader,
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioDialogResult.OK);
            }

            windowServiceLazy.Value.MainWindow.Activate();

            ShowErrorList();
        }

        private void ShowErrorList()
        {
            var window = GetWindowByTitle(TextsIde.ErrorList) as IWindow;

            window?.Show();
        }

        /// <summary>
        /// Matches tool windows by their displayed title and returns the first match, or null if
        /// none matches.
        /// </summary>
        private IToolWindow GetWindowByTitle(string title)
        {
            return ServiceContainerCF.GetServiceSafe<IWindowServiceIde>().ToolWindows.FirstOrDefault(x => ((IWindow)x).Title == title);
        }

        /// <summary>
        /// When called off the UI thread, it re-invokes itself synchronously on the UI thread.
        /// There InvokeRequired is false, so ShowGeneratorResult runs exactly once.
        /// </summary>
        private void NotifyUserForBuildFailed()
        {
            if (!PeldevioApplication.InvokeRequired)
            {
                ShowGeneratorResult();
            }
            else
            {
                PeldevioApplication.InvokeSynchronized(NotifyUserForBuildFailed);
            }
        }
    }
}
