/*
 * Drives the uninstall progress page from bootstrapper engine events. Package start and completion
 * switch the progress bar between indeterminate and full, and MSI messages are shown as they
 * arrive. A confirmed Cancel is handed back to the engine on its next progress callback. Events
 * are subscribed once in the constructor, and Cancel is the page's only wizard command.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using ValleNia.Localization;

namespace ValleNia.Wizard
{
    public class WizardUninstallExecuteViewModel : WizardViewModel
    {
        private string m_CurrentPackageInstalling;
        private string m_MsiMessage;
        private bool m_ProgressIndeterminate;
        private int m_Progress;
        /// <summary>
        /// Set when the user confirms cancellation and cleared once the engine has been told to
        /// cancel.
        /// </summary>
        private bool m_UserCancelRequest;

        public WizardUninstallExecuteViewModel(BootstrapperApplication ba)
            : base(ba)
        {
            HookupEvents();

            RelayCommand cancelCommand = new RelayCommand(obj => OnCancelCommand(), null);

            WizardCommands.Add(new WizardCommandViewModel("Cancel", cancelCommand));
        }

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

        public bool ProgressIndeterminate
        {
            get
            {
                return m_ProgressIndeterminate;
            }
            set
            {
                m_ProgressIndeterminate = value;
                OnPropertyChanged("ProgressIndeterminate");
            }
        }

        public int Progress
        {
            get
            {
                return m_Progress;
            }
            set
            {
                m_Progress = value;
                OnPropertyChanged("Progress");
            }
        }

        private void HookupEvents()
        {
            // Handlers only update bindable properties, each of which raises its own change
            // notification for the view.
            BootstrapperApp.ExecuteMsiMessage += MBootstrapperAppOnExecuteMsiMessage;
            BootstrapperApp.ExecutePackageBegin += MBootstrapperAppOnExecutePackageBegin;
            // Each finished package sets Progress to 100 and ends the indeterminate state started
            // in the begin handler.
            BootstrapperApp.ExecutePackageComplete += delegate
            {
                ProgressIndeterminate = false;
                Progress = 100;
            };

            BootstrapperApp.ExecuteProgress += delegate(object sender, ExecuteProgressEventArgs args)
            {
                // The cancel request is answered only through this callback. It takes effect at
                // the engine's next progress report and is reset so it is sent once.
                if (m_UserCancelRequest)
                {
                    args.Result = Result.Cancel;
                    m_UserCancelRequest = false;
                }
            };
        }

        private void OnCancelCommand()
        {
            var msg = ApplicationTexts.AreYouSureYouWantToCancel;
            System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(msg, ApplicationTexts.Cancel,
            System.Windows.MessageBoxButton.YesNo);
            // Answering No leaves the uninstall running unchanged.
            if (result == System.Windows.MessageBoxResult.Yes)
            {
                m_UserCancelRequest = true;
                // The static flag on the failure view model records the cancel for use outside
                // this page.
                WizardInstallFailureViewModel.InstallationCancelledByUser = true;
            }
        }

        private void MBootstrapperAppOnExecutePackageBegin(object sender, ExecutePackageBeginEventArgs executePackageBeginEventArgs)
        {
            string packageName = String.Empty;
            // With no package table the shown name stays empty. With a table, an ID missing from
            // it is shown as the raw ID itself.
            if (ValleNiaApplication.WixPackageProperties != null)
            {
                packageName = ValleNiaApplication.WixPackageProperties.ContainsKey(executePackageBeginEventArgs.PackageId)
                    ? ValleNiaApplication.WixPackageProperties[executePackageBeginEventArgs.PackageId]
                    : executePackageBeginEventArgs.PackageId;
            }

            CurrentPackageInstalling = packageName;
            ProgressIndeterminate = true;
        }

        private void MBootstrapperAppOnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs executeMsiMessageEventArgs)
        {
            MsiMessage = executeMsiMessageEventArgs.Message;
        }
    }
}
