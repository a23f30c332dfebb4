/*
 * Tracks the Burn engine's execute phase for the install progress page. The constructor subscribes
 * to the engine's package-begin, package-complete, progress, MSI-message and apply-complete
 * events, and each handler only updates bindable properties. Those properties are the current
 * package's display name, the per-package and overall percentages, and the latest MSI text. Cancel
 * and restart travel through static flags: the next progress event answers the engine with Cancel
 * or Restart. The page starts in a waiting state that ends when the first package begins.
 */
namespace ValleNia.Wizard
{
    using System.Collections.Generic;
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using ValleNia.Localization;

    public class WizardInstallExecuteViewModel : WizardViewModel
    {
        #region Constructors

        public WizardInstallExecuteViewModel(
            BootstrapperApplication bootstrapperApplication,
            IEnumerable<WizardCommandViewModel> commands = null)
            : base(bootstrapperApplication, commands)
        {
            // Cleared by OnExecutePackageBegin, so the waiting state lasts until the engine
            // reports its first package.
            IsWaitingToStart = true;
            var cancelCommand = new RelayCommand(_ => this.OnCancelCommand());

            this.HookupEvents();

            // Cancel is added to WizardCommands next to any commands passed to the constructor.
            this.WizardCommands.Add(new WizardCommandViewModel(ApplicationTexts.Cancel, cancelCommand));
            m_ExecuteHeaderText = ApplicationTexts.InstallExecInstalling;
        }
        #endregion

        #region Fields

        /// <summary>
        /// Static, so a cancel request is shared by every instance and stays pending until a
        /// progress event consumes it.
        /// </summary>
        private static bool m_UserCancelRequest;

        #endregion

        #region Public Properties

        /// <summary>
        /// Lets other code request a cancel through the same flag that the Cancel button sets.
        /// </summary>
        public static bool ExecuteProgressCancelRequest
        {
            get
            {
                return m_UserCancelRequest;
            }

            set
            {
                m_UserCancelRequest = value;
            }
        }

        /// <summary>
        /// Nothing here resets this flag, so once it is set, every later progress event answers
        /// Restart.
        /// </summary>
        public static bool ExecuteProgressRestartRequest { get; set; }

        private int m_CurrentPackageProgress;

        public int CurrentPackageProgress
        {
            get
            {
                return m_CurrentPackageProgress;
            }

            set
            {
                m_CurrentPackageProgress = value;
                OnPropertyChanged("CurrentPackageProgress");
            }
        }

        private int m_OverallProgress;

        public int OverallProgress
        {
            get
            {
                return m_OverallProgress;
            }

            set
            {
                m_OverallProgress = value;
                OnPropertyChanged("OverallProgress");
            }
        }

        private string m_ExecuteHeaderText;

        public string ExecuteHeaderText
        {
            get
            {
                return m_ExecuteHeaderText;
            }

            set
            {
                m_ExecuteHeaderText = value;
                OnPropertyChanged("ExecuteHeaderText");
            }
        }

        private string m_CurrentPackageInstalling;

        public string CurrentPackageInstalling
        {
            get
            {
                return m_CurrentPackageInstalling;
            }
            set
            {
                m_CurrentPackageInstalling = value;
                OnPropertyChanged("CurrentPackageInstalling");
            }
        }

        private string m_MsiMessage;

        public string MsiMessage
        {
            get
            {
                return m_MsiMessage;
            }
            set
            {
                m_MsiMessage = value;
                OnPropertyChanged("MsiMessage");
            }
        }

        private bool m_IsWaitingToStart;

        public bool IsWaitingToStart
        {
            get
            {
                return m_IsWaitingToStart;
            }
            set
            {
                m_IsWaitingToStart = value;
                OnPropertyChanged("IsWaitingToStart");
            }
        }
        #endregion

        #region Methods

        private void HookupEvents()
        {
            BootstrapperApp.ExecutePackageBegin += OnExecutePackageBegin;
            BootstrapperApp.ExecutePackageComplete += OnExecutePackageComplete;
            BootstrapperApp.ExecuteProgress += OnExecuteProgress;
            BootstrapperApp.ExecuteMsiMessage += OnExecuteMsiMessage;
            BootstrapperApp.ApplyComplete += OnApplyComplete;
        }

        private void OnExecuteProgress(object sender, ExecuteProgressEventArgs executeProgressEventArgs)
        {
            CurrentPackageProgress = executeProgressEventArgs.ProgressPercentage;
            OverallProgress = executeProgressEventArgs.OverallPercentage;

            // The cancel flag is one-shot: it is cleared after one answer, so only the next
            // progress event returns Cancel.
            if (m_UserCancelRequest)
            {
                executeProgressEventArgs.Result = Result.Cancel;
                m_UserCancelRequest = false;
            }

            // Checked after cancel, so with both flags set the result ends as Restart, and the
            // cancel flag is still cleared.
            if (ExecuteProgressRestartRequest)
            {
                executeProgressEventArgs.Result = Result.Restart;
            }
        }

        private void OnCancelCommand()
        {
            // Unless the user answers Yes, nothing changes and the installation keeps running.
            MessageBoxResult result = MessageBox.Show(ApplicationTexts.AreYouSureYouWantToCancel,
                ApplicationTexts.Cancel, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                m_UserCancelRequest = true;
                // Makes UpdateErrorInfo on the failure page show the cancellation text instead of
                // an error code.
                WizardInstallFailureViewModel.InstallationCancelledByUser = true;
            }
        }

        private void OnApplyComplete(object sender, ApplyCompleteEventArgs applyCompleteEventArgs)
        {
            // Fills the overall bar when apply finishes, even if the last progress event reported
            // less.
            OverallProgress = 100;
        }

        private void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs executeMsiMessageEventArgs)
        {
            MsiMessage = executeMsiMessageEventArgs.Message;
        }

        private void OnExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs executePackageCompleteEventArgs)
        {
            // Shows the finished package as full even if its last progress event reported less.
            CurrentPackageProgress = 100;
        }
        
        private void OnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs executePackageBeginEventArgs)
        {
            string currentPackageId = string.Empty;
            // Without the property map, the name stays empty; with the map, an id such as PkgA
            // that has no entry is shown as PkgA itself.
            if (ValleNiaApplication.WixPackageProperties != null)
            {
                currentPackageId = ValleNiaApplication.WixPackageProperties.ContainsKey(executePackageBeginEventArgs.PackageId)
                                ? ValleNiaApplication.WixPackageProperties[executePackageBeginEventArgs.PackageId]
                                : executePackageBeginEventArgs.PackageId;
            }

            CurrentPackageInstalling = currentPackageId;
            // Resets only the package bar for the new package; progress events keep updating the
            // overall bar.
            CurrentPackageProgress = 0;
            IsWaitingToStart = false;
        }


        #endregion
    }
}
