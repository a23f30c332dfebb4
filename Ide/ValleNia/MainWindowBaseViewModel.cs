/*
 * Runs the wizard UI of a WiX Burn bootstrapper and reacts to the engine's detect, plan, apply and
 * execute events, which the constructor subscribes to. During detection only the Peldevio package
 * state is kept, and when detection completes a wizard page is chosen on the UI dispatcher: close
 * the running application, obsolete, or repair/uninstall. Wizard pages live in an observable
 * collection, and navigation moves the current item of its default collection view. The uninstall
 * and repair commands plan the engine; a successful plan starts apply, and apply-complete routes
 * to closing, the complete page or the failure page. A package that requires a restart sets a
 * flag, and the engine thread is later held at the Peldevio package until the restart page
 * releases it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValleNia.Localization;
using ValleNia.Services;
using ValleNia.Wizard;
using Environment = System.Environment;

namespace ValleNia
{
    /// <summary>
    /// Derived classes supply OnStartInstallCommand and may override BootstrapperDetectComplete and
    /// OnExecutePackageBegin; everything else is wired in the constructor.
    /// </summary>
    public abstract class MainWindowBaseViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Exposed to derived classes; nothing in this class reads it.
        /// </summary>
        protected const string Windows81HotfixPrerequisitKb = "KB2919355";

        /// <summary>
        /// Compared by ordinal string equality with engine package ids in the detect, plan and
        /// execute handlers, so it must match the bundle's package Id exactly, including case.
        /// </summary>
        private const string PeldevioPackageId = "Peldevio";
        /// <summary>
        /// Process.GetProcessesByName expects the name without the ".exe" extension.
        /// </summary>
        private const string PeldevioProcessName = "PeldevioIDE";

        private readonly RelayCommand m_PreviousCommand;
        private readonly RelayCommand m_NextCommand;
        private readonly RelayCommand m_CloseWindowCommand;
        private readonly RelayCommand m_ContinueIfApplicationClosedCommand;
        private readonly RelayCommand m_MinimiseWindowCommand;
        private readonly RelayCommand m_ExecuteUninstallCommand;
        private readonly RelayCommand m_ExecuteRepairCommand;
        /// <summary>
        /// Protected so derived classes can attach it to their own pages; it can run only while
        /// CanStartInstallCommand is true.
        /// </summary>
        protected readonly RelayCommand m_StartInstallCommand;
        private readonly BootstrapperApplication m_BootstrapperApplication;

        private string m_DebugMessage;
        private string m_BundleName;
        private NotifyPropertyChangedBase m_HeaderContent;
        private bool m_IsLicenseTermsAgreed;
        /// <summary>
        /// Set only by the uninstall command; it makes a successful apply close the window instead
        /// of showing the complete page.
        /// </summary>
        private bool m_CloseAfterApplyComplete;
        /// <summary>
        /// Collects every engine error message and is never cleared here; the whole text goes to
        /// the failure page when apply fails.
        /// </summary>
        private string m_ErrorMessage;
        /// <summary>
        /// Turns true when any watched Peldevio process exits, and gates the Continue command on
        /// the close-application page.
        /// </summary>
        private bool m_CanContinueAfterPeldevioApplicationClosed;
        /// <summary>
        /// Holds the enum default until DetectPackageComplete reports the Peldevio package; every
        /// page choice below reads it.
        /// </summary>
        protected PackageState m_PeldevioPackageState;
        /// <summary>
        /// Set when an executed package reports RestartRequired; OnExecutePackageBegin then blocks
        /// at the Peldevio package.
        /// </summary>
        private bool m_CancelAllPackagesDueToRestartRequest;

        /// <summary>
        /// Starts unsignaled and is static, so all instances share it; one Set releases exactly one
        /// WaitOne and then resets itself.
        /// </summary>
        public static readonly AutoResetEvent AutoBlockingEvent = new AutoResetEvent(false);

        /// <summary>
        /// Virtual so derived classes can add their own handling; the base logs every package that
        /// starts.
        /// </summary>
        protected virtual void OnExecutePackageBegin(object sender,
            ExecutePackageBeginEventArgs executePackageBeginEventArgs)
        {
            BootstrapperApplication.Engine.Log(LogLevel.Verbose,
                "ExecutePackage Begin, Package Id: " + executePackageBeginEventArgs.PackageId);
            // When a package finished earlier with RestartRequired, the Peldevio package is answered
            // with Result.Restart and the engine thread is held here until the restart page
            // signals AutoBlockingEvent; only then is the engine told to quit with the restart
            // code. The result is set on the UI dispatcher, and the wait happens on the engine
            // thread that raised the event, so the UI must never call this path itself or it would
            // block.
            if (m_CancelAllPackagesDueToRestartRequest && executePackageBeginEventArgs.PackageId == PeldevioPackageId)
            {
                ValleNiaApplication.Dispatcher.Invoke(
                    (Action) (() => executePackageBeginEventArgs.Result = Result.Restart));
                BootstrapperApplication.Engine.Log(LogLevel.Verbose,
                    "Blocking engine on beginning of installation package Peldevio");
                // Runs synchronously on the UI thread, so the restart page is added and current
                // before the engine thread starts waiting.
                ValleNiaApplication.Dispatcher.Invoke((Action) AddGoToRestart);
                AutoBlockingEvent.WaitOne();
                BootstrapperApplication.Engine.Log(LogLevel.Verbose, "Continuing after blocking...");
                ValleNiaApplication.Dispatcher.Invoke(
                    (Action) (() => BootstrapperApplication.Engine.Quit(ValleNiaApplication.QuitRestartRequest)));
            }
        }

        protected static bool IsWindows10
        {
            get { return Environment.OSVersion.Version.Major == 10; }
        }

        protected static bool IsWindows81OrLater
        {
            get
            {
                // Example: 6.2 gives false, 6.3 gives true, 10.0 gives true through the second
                // clause.
                return (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 3) ||
                       Environment.OSVersion.Version.Major > 6;
            }
        }

        protected static bool IsWindows81
        {
            get
            {
                // Only exactly 6.3 matches; 10.0 and 6.2 both give false.
                return (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 3);
            }
        }

        /// <summary>
        /// Invoked through m_StartInstallCommand, which is enabled only when CanStartInstallCommand
        /// is true.
        /// </summary>
        protected abstract void OnStartInstallCommand();

        protected bool IsPackageStateObsoleteOrPresent
        {
            get { return m_PeldevioPackageState == PackageState.Obsolete || m_PeldevioPackageState == PackageState.Present; }
        }

        protected bool CanStartInstallCommand
        {
            // Both conditions are required: detection must have finished and the license must be
            // accepted.
            get { return DetectComplete && IsLicenseTermsAgreed; }
        }

        /// <summary>
        /// Fields and commands are all created before the events are subscribed, because the
        /// handlers use them. A null bootstrapper application throws at once.
        /// </summary>
        protected MainWindowBaseViewModel(BootstrapperApplication bootstrapperApplication)
        {
            if (bootstrapperApplication == null)
                throw new ArgumentNullException("bootstrapperApplication");

            m_BootstrapperApplication = bootstrapperApplication;
            // Falls back to fixed text when the engine has no WixBundleName variable.
            BundleName = m_BootstrapperApplication.Engine.StringVariables.Contains("WixBundleName")
                ? m_BootstrapperApplication.Engine.StringVariables["WixBundleName"]
                : "Failed to get bundle name";

            m_PreviousCommand = new RelayCommand(_ => OnPreviousCommand());
            m_NextCommand = new RelayCommand(_ => OnNextCommand());
            m_CloseWindowCommand = new RelayCommand(_ => OnCloseWindowCommand());
            // Continue runs only once a watched Peldevio process has exited.
            m_ContinueIfApplicationClosedCommand = new RelayCommand(_ => OnContinueIfApplicationClosedCommand(),
                _ => CanContinueAfterPeldevioApplicationClosed);
            m_MinimiseWindowCommand = new RelayCommand(_ => OnMinimizeWindowCommand());
            // Uninstall and repair are disabled until DetectComplete is set, so neither can plan
            // before the package state is known.
            m_ExecuteUninstallCommand = new RelayCommand(_ => OnExecuteUninstallCommand(), _ => DetectComplete);
            m_ExecuteRepairCommand = new RelayCommand(_ => OnExecuteRepairCommand(), _ => DetectComplete);
            m_StartInstallCommand = new RelayCommand(_ => OnStartInstallCommand(), _ => CanStartInstallCommand);

            HeaderContent = new BrandHeaderViewModel(m_BootstrapperApplication);
            
            WizardContent = new ObservableCollection<WizardViewModel>();

            // Starts empty; OnError appends to it for the rest of the session.
            m_ErrorMessage = string.Empty;
            // Register for events
            m_BootstrapperApplication.PlanPackageBegin += OnPlanPackageBegin;
            m_BootstrapperApplication.PlanComplete += OnPlanComplete;
            m_BootstrapperApplication.Error += OnError;
            m_BootstrapperApplication.ApplyComplete += OnApplyComplete;
            m_BootstrapperApplication.DetectComplete += OnDetectComplete;
            m_BootstrapperApplication.DetectPackageComplete += OnDetectPackageComplete;
            m_BootstrapperApplication.ExecutePackageComplete += OnExecutePackageComplete;
            m_BootstrapperApplication.RestartRequired += OnRestartRequired;
            m_BootstrapperApplication.ExecutePackageBegin += OnExecutePackageBegin;
        }

        /// <summary>
        /// Each message is appended with CRLF; errors "A" then "B" give "A\r\nB\r\n". The event's
        /// Result is left unchanged.
        /// </summary>
        private void OnError(object sender, ErrorEventArgs e)
        {
            m_ErrorMessage += e.ErrorMessage + "\r\n";
        }

        private void OnPlanPackageBegin(object sender, PlanPackageBeginEventArgs planPackageBeginEventArgs)
        {
            // Only the Peldevio package is repaired; every other package that the engine plans to
            // repair is downgraded to no action, so a repair never touches the prerequisites.
            if (planPackageBeginEventArgs.State == RequestState.Repair &&
                planPackageBeginEventArgs.PackageId != PeldevioPackageId)
            {
                planPackageBeginEventArgs.State = RequestState.None;
            }
        }

        /// <summary>
        /// Raised on the engine thread. Invoke is synchronous, so the engine waits until a page has
        /// been chosen; the state passed in is whatever detection stored.
        /// </summary>
        private void OnDetectComplete(object sender, DetectCompleteEventArgs detectCompleteEventArgs)
        {
            ValleNiaApplication.Dispatcher.Invoke(
                (Action) (() => BootstrapperDetectComplete(detectCompleteEventArgs, m_PeldevioPackageState))
            );
        }

        /// <summary>
        /// The base ignores both arguments, which are for overrides. DetectComplete is set only
        /// after the page choice, and it enables the uninstall, repair and start commands.
        /// </summary>
        protected virtual void BootstrapperDetectComplete(
            DetectCompleteEventArgs args, PackageState peldevioPackageState)
        {
            VerifyInstallEnabled();
            DetectComplete = true;
        }

        /// <summary>
        /// Checks run in priority order. Example: Peldevio running with state Obsolete shows the
        /// close-application page first, and the obsolete page appears only after Continue. If no
        /// case matches, the current page is left as it is.
        /// </summary>
        protected void VerifyInstallEnabled()
        {
            if (IsApplicationAlreadyRunning)
            {
                ShowCloseApplicationView();
                HookupProcessExitedEvent();
            }
            else if (m_PeldevioPackageState == PackageState.Obsolete)
            {
                ShowObsoleteView();
            }
            else if (m_PeldevioPackageState == PackageState.Present &&
                     m_BootstrapperApplication.Command.Action == LaunchAction.Install)
            {
                ShowUninstallRepairView();
            }
        }

        /// <summary>
        /// Exited fires only when EnableRaisingEvents is true, and it arrives on a worker thread,
        /// hence the dispatcher. The exit of any one process enables Continue, even if other
        /// Peldevio processes are still running.
        /// </summary>
        private void HookupProcessExitedEvent()
        {
            Process[] processes = Process.GetProcessesByName(PeldevioProcessName);
            foreach (Process process in processes)
            {
                process.Exited +=
                    (sender, args) =>
                        ValleNiaApplication.Dispatcher.Invoke(
                            (Action) (() => CanContinueAfterPeldevioApplicationClosed = true));
                process.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Queries the process list again on each read; nothing is cached.
        /// </summary>
        private static bool IsApplicationAlreadyRunning
        {
            get { return Process.GetProcessesByName(PeldevioProcessName).Length > 0; }
        }

        /// <summary>
        /// Reuses an existing close-application page, so showing it again adds no duplicate and no
        /// second Continue command.
        /// </summary>
        private void ShowCloseApplicationView()
        {
            WizardCloseApplicationViewModel wizardViewModel =
                WizardContent.FirstOrDefault(vm => vm is WizardCloseApplicationViewModel) as
                    WizardCloseApplicationViewModel;
            if (wizardViewModel == null)
            {
                wizardViewModel = new WizardCloseApplicationViewModel();
                wizardViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Continue,
                    m_ContinueIfApplicationClosedCommand));
                WizardContent.Add(wizardViewModel);
            }
            GoToView(wizardViewModel);
        }

        /// <summary>
        /// Adds a new obsolete page on each call; its only command closes the window.
        /// </summary>
        private void ShowObsoleteView()
        {
            var wizardViewModel = new WizardPeldevioObsoleteViewModel();
            wizardViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close,
                m_CloseWindowCommand));
            WizardContent.Add(wizardViewModel);
            GoToView(wizardViewModel);
        }

        /// <summary>
        /// The repair/uninstall choice page needs the uninstall-execute and failure pages added
        /// with it, because the uninstall command and OnFailureCommand look them up by type.
        /// </summary>
        private void ShowUninstallRepairView()
        {
            var wizardViewModel = new WizardRepairUninstallViewModel(m_ExecuteRepairCommand, m_ExecuteUninstallCommand);
            wizardViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close,
                m_CloseWindowCommand));
            WizardContent.Add(wizardViewModel);
            LoadExecuteUninstallAndFailedSet();
            GoToView(wizardViewModel);
        }

        private void OnDetectPackageComplete(object sender,
            DetectPackageCompleteEventArgs detectPackageCompleteEventArgs)
        {
            var packageId = detectPackageCompleteEventArgs.PackageId;
            if (packageId == PeldevioPackageId)
            {
                // Only the Peldevio package state is kept; it drives every later page choice, so
                // detection must finish before VerifyInstallEnabled reads it.
                m_PeldevioPackageState = detectPackageCompleteEventArgs.State;
            }
        }

        /// <summary>
        /// The message box blocks this handler until dismissed, and the engine is told to quit with
        /// the restart code afterwards.
        /// </summary>
        private void OnRestartRequired(object sender, RestartRequiredEventArgs restartRequiredEventArgs)
        {
            MessageBox.Show("It's recommended that you restart your computer.");
            m_BootstrapperApplication.Engine.Quit(ValleNiaApplication.QuitRestartRequest);
        }

        /// <summary>
        /// Only RestartRequired counts. Three things record it: the local flag for
        /// OnExecutePackageBegin, the static flag that suppresses the failure page, and the quit
        /// result set on the UI thread.
        /// </summary>
        private void OnExecutePackageComplete(object sender,
            ExecutePackageCompleteEventArgs executePackageCompleteEventArgs)
        {
            if (executePackageCompleteEventArgs.Restart == ApplyRestart.RestartRequired)
            {
                m_CancelAllPackagesDueToRestartRequest = true;
                WizardInstallExecuteViewModel.ExecuteProgressRestartRequest = true;
                ValleNiaApplication.Dispatcher.Invoke(
                    (Action)(() => ValleNiaApplication.EngineQuitResult = ValleNiaApplication.QuitRestartRequest));
            }
        }

        /// <summary>
        /// The close-after-apply flag is set before planning so that a successful apply closes the
        /// window. Plan returns at once, and OnPlanComplete starts apply.
        /// </summary>
        private void OnExecuteUninstallCommand()
        {
            CloseAfterApplyComplete = true;
            var wizardViewModel =
                WizardContent.FirstOrDefault(vm => vm is WizardUninstallExecuteViewModel) as
                    WizardUninstallExecuteViewModel;
            GoToView(wizardViewModel);
            BootstrapperApplication.Engine.Plan(LaunchAction.Uninstall);
            ValleNiaApplication.IsInstallingBundle = true;
        }

        /// <summary>
        /// Expects an install-execute page in WizardContent, as LoadRepairSet adds.
        /// CloseAfterApplyComplete stays unchanged, so a successful repair goes to the complete
        /// page.
        /// </summary>
        private void OnExecuteRepairCommand()
        {
            var wizardViewModel =
                WizardContent.FirstOrDefault(vm => vm is WizardInstallExecuteViewModel) as
                    WizardInstallExecuteViewModel;
            wizardViewModel.ExecuteHeaderText = ApplicationTexts.RepairExecRepairing;
            GoToView(wizardViewModel);
            BootstrapperApplication.Engine.Plan(LaunchAction.Repair);
            ValleNiaApplication.IsInstallingBundle = true;
        }

        /// <summary>
        /// Reached only on the UI thread through OnExecutePackageBegin's dispatcher call.
        /// </summary>
        private void AddGoToRestart()
        {
            var viewModel = new WizardRestartRequiredViewModel(m_BootstrapperApplication);
            WizardContent.Add(viewModel);
            GoToView(viewModel);
        }

        /// <summary>
        /// Adds pages in this order: uninstall start page, uninstall-execute page, failure page.
        /// </summary>
        protected void LoadUninstallSet()
        {
            var startViewModel = new WizardStartViewModel(this, ApplicationTexts.Uninstall);
            startViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Uninstall,
                m_ExecuteUninstallCommand));
            WizardContent.Add(startViewModel);
            LoadExecuteUninstallAndFailedSet();
        }

        /// <summary>
        /// Adds pages in this order: start, execute, failure. Moving next from the start page
        /// therefore reaches the execute page.
        /// </summary>
        protected void LoadRepairSet()
        {
            var startViewModel = new WizardStartViewModel(this, ApplicationTexts.Repair);
            startViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Repair,
                m_ExecuteRepairCommand));
            WizardContent.Add(startViewModel);

            var executeViewModel = new WizardInstallExecuteViewModel(BootstrapperApplication, null)
            {
                ExecuteHeaderText = ApplicationTexts.RepairExecRepairing
            };
            WizardContent.Add(executeViewModel);

            var failureViewModel = new WizardInstallFailureViewModel(BootstrapperApplication, null);
            failureViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close,
                CloseWindowCommand));
            WizardContent.Add(failureViewModel);
        }

        /// <summary>
        /// Shared by the uninstall set and the repair/uninstall view; each call appends a new pair,
        /// and lookups by type find the first one.
        /// </summary>
        private void LoadExecuteUninstallAndFailedSet()
        {
            var uninstallViewModel = new WizardUninstallExecuteViewModel(BootstrapperApplication);
            WizardContent.Add(uninstallViewModel);

            var failureViewModel = new WizardInstallFailureViewModel(BootstrapperApplication, null);
            failureViewModel.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Close,
                CloseWindowCommand));
            WizardContent.Add(failureViewModel);
        }

        #region Commands

        /// <summary>
        /// Page order in this collection is the order used by next and previous navigation.
        /// </summary>
        public ObservableCollection<WizardViewModel> WizardContent { get; private set; }

        public NotifyPropertyChangedBase HeaderContent
        {
            get { return m_HeaderContent; }
            set
            {
                m_HeaderContent = value;
                OnPropertyChanged("HeaderContent");
            }
        }

        public string DebugMessage
        {
            get { return m_DebugMessage; }
            set
            {
                m_DebugMessage = value;
                OnPropertyChanged("DebugMessage");
            }
        }

        public string BundleName
        {
            get { return m_BundleName; }
            set
            {
                m_BundleName = value;
                OnPropertyChanged("BundleName");
            }
        }

        public bool IsLicenseTermsAgreed
        {
            get { return m_IsLicenseTermsAgreed; }
            set
            {
                m_IsLicenseTermsAgreed = value;
                OnPropertyChanged("IsLicenseTermsAgreed");
            }
        }

        public bool CanContinueAfterPeldevioApplicationClosed
        {
            get { return m_CanContinueAfterPeldevioApplicationClosed; }
            set
            {
                m_CanContinueAfterPeldevioApplicationClosed = value;
                OnPropertyChanged("CanContinueAfterPeldevioApplicationClosed");
            }
        }

        /// <summary>
        /// Set only in BootstrapperDetectComplete and never reset.
        /// </summary>
        protected bool DetectComplete { get; private set; }

        /// <summary>
        /// Raises no change notification; only apply-complete handling reads it.
        /// </summary>
        protected bool CloseAfterApplyComplete
        {
            get { return m_CloseAfterApplyComplete; }
            set { m_CloseAfterApplyComplete = value; }
        }

        protected BootstrapperApplication BootstrapperApplication
        {
            get { return m_BootstrapperApplication; }
        }

        protected RelayCommand CloseWindowCommand
        {
            get { return m_CloseWindowCommand; }
        }

        public ICommand WindowMinimizeCommand
        {
            get { return m_MinimiseWindowCommand; }
        }

        protected RelayCommand PreviousCommand
        {
            get { return m_PreviousCommand; }
        }

        protected RelayCommand NextCommand
        {
            get { return m_NextCommand; }
        }

        /// <summary>
        /// GetDefaultView returns the same view for the same collection, so every navigation helper
        /// here shares one current position.
        /// </summary>
        protected void GoToFirstView()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
            {
                view.MoveCurrentToFirst();
            }
        }

        protected void GoToView(WizardViewModel wizardViewModel)
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
                view.MoveCurrentTo(wizardViewModel);
        }

        /// <summary>
        /// Synchronous Invoke; the engine thread that calls it waits until the page has changed.
        /// </summary>
        protected void UIThreadGoToView(WizardViewModel viewModel)
        {
            ValleNiaApplication.Dispatcher.Invoke(new Action<WizardViewModel>(GoToView), viewModel);
        }

        protected void GoToNext()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
                view.MoveCurrentToNext();
        }

        /// <summary>
        /// Close is re-enabled before any branch. An Obsolete state ends handling there and leaves
        /// the obsolete page shown. A status of zero or more counts as success; a negative status
        /// sends the collected error text to the failure page.
        /// </summary>
        private void OnApplyComplete(object sender, ApplyCompleteEventArgs applyCompleteEventArgs)
        {
            DebugMessage = "Apply Complete";
            ValleNiaApplication.IsInstallingBundle = false;
            MainWindow.ChangeCloseButtonEnabledState(true);
            if (m_PeldevioPackageState == PackageState.Obsolete)
                return;
            if (applyCompleteEventArgs.Status >= 0)
            {
                if (m_CloseAfterApplyComplete)
                    ValleNiaApplication.Dispatcher.Invoke((Action) OnCloseWindowCommand);
                else
                {
                    // The install path is refreshed before the complete page is shown, so the page
                    // displays the current location.
                    UpdateLaunchInstalledProductPath();
                    ValleNiaApplication.Dispatcher.Invoke((Action) OnGoToCompleteView);
                }
            }
            else
                ValleNiaApplication.Dispatcher.Invoke(
                    (Action) (() => OnFailureCommand(applyCompleteEventArgs.Status, m_ErrorMessage)));
        }

        private void UpdateLaunchInstalledProductPath()
        {
            var completeViewModel = WizardContent.FirstOrDefault(vm => vm is WizardCompleteViewModel)
                as WizardCompleteViewModel;
            if (completeViewModel != null)
                completeViewModel.UpdatePeldevioInstallPath();
        }

        /// <summary>
        /// Apply starts only after a successful plan; a failed or missing result does nothing
        /// further. The close button stays disabled until OnApplyComplete re-enables it.
        /// </summary>
        private void OnPlanComplete(object sender, PlanCompleteEventArgs planCompleteEventArgs)
        {
            DebugMessage = "Plan complete";
            if (planCompleteEventArgs != null && planCompleteEventArgs.Status >= 0)
            {
                // IntPtr.Zero passes no parent window handle.
                BootstrapperApplication.Engine.Apply(IntPtr.Zero);
                MainWindow.ChangeCloseButtonEnabledState(false);
            }
        }

        /// <summary>
        /// On the last page, MoveCurrentToNext moves past the end and the current item becomes
        /// null.
        /// </summary>
        private void OnNextCommand()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
            {
                view.MoveCurrentToNext();
                DebugMessage = "Move next";
            }
        }

        protected void UIThreadGoToNext()
        {
            ValleNiaApplication.Dispatcher.Invoke(new Action(GoToNext));
        }

        /// <summary>
        /// Skipped when a restart was requested, because the restart page takes over. If several
        /// failure pages exist, the first is updated and shown.
        /// </summary>
        private void OnFailureCommand(int errorCode, string errorMessage)
        {
            if (WizardInstallExecuteViewModel.ExecuteProgressRestartRequest)
            {
                return;
            }
            var failureModelView =
                WizardContent.FirstOrDefault(x => x is WizardInstallFailureViewModel) as
                    WizardInstallFailureViewModel;
            if (failureModelView != null)
            {
                failureModelView.UpdateErrorInfo(errorCode, errorMessage);
                GoToView(failureModelView);
            }

        }

        /// <summary>
        /// Does nothing when no complete page has been added.
        /// </summary>
        private void OnGoToCompleteView()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
            {
                var completeView =
                    WizardContent.FirstOrDefault(vm => vm is WizardCompleteViewModel) as
                        WizardCompleteViewModel;
                if (completeView != null)
                    GoToView(completeView);
            }
        }

        protected void OnPreviousCommand()
        {
            ICollectionView view = CollectionViewSource.GetDefaultView(WizardContent);
            if (view != null)
                view.MoveCurrentToPrevious();
        }

        /// <summary>
        /// Static, so it also runs without an instance; nothing happens if no close action is set.
        /// </summary>
        internal static void OnCloseWindowCommand()
        {
            if (ValleNiaApplication.WindowCloseAction != null)
                ValleNiaApplication.WindowCloseAction();
        }
        
        /// <summary>
        /// Uses the same order as VerifyInstallEnabled without the running-process check. The
        /// fallback goes to the first start page, if there is one.
        /// </summary>
        private void OnContinueIfApplicationClosedCommand()
        {
            if (m_PeldevioPackageState == PackageState.Obsolete)
            {
                ShowObsoleteView();
            }
            else if (m_PeldevioPackageState == PackageState.Present &&
                     m_BootstrapperApplication.Command.Action == LaunchAction.Install)
            {
                ShowUninstallRepairView();
            }
            else
            {
                WizardViewModel viewModel =
                    WizardContent.FirstOrDefault(vm => vm is WizardStartViewModel) as WizardStartViewModel;
                if (viewModel != null) GoToView(viewModel);
            }
        }

        /// <summary>
        /// Nothing happens if no minimize action is set.
        /// </summary>
        private static void OnMinimizeWindowCommand()
        {
            if (ValleNiaApplication.WindowMinimizeAction != null)
                ValleNiaApplication.WindowMinimizeAction();
        }

        /// <summary>
        /// Returns the chosen folder, or null when the dialog is not confirmed with OK.
        /// </summary>
        private string HandleBrowseInstallFolderDialog()
        {
            string folder = null;
            var folderBrowserDialog = new FolderBrowserHelper();
            var dialogResult = GetService<IFolderBrowserDialogService>().ShowDialog(folderBrowserDialog);
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                folder = folderBrowserDialog.SelectedPath;
            }
            return folder;
        }

        /// <summary>
        /// Returns true if a response stream can be opened; any exception, whatever its cause,
        /// gives false.
        /// </summary>
        private static bool CheckInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (client.OpenRead("http://www.google.com"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
