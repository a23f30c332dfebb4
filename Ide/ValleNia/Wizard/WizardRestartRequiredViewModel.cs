namespace ValleNia.Wizard
{
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Restart page. It reboots when the user asks, or when the delay started by DelayedReboot
    /// expires.
    /// </summary>
    public class WizardRestartRequiredViewModel : WizardViewModel
    {
        private readonly RelayCommand m_RebootCommand;

        /// <summary>
        /// Tracks whether it was the user that initiated the reboot, not the timer
        /// </summary>
        private bool m_UserInvokedReboot;

        #region constructors
        public WizardRestartRequiredViewModel(BootstrapperApplication ba)
            : base(ba, null)
        {
            this.m_RebootCommand = new RelayCommand(_ => OnRebootCommand());
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Sleeps on a worker thread, then runs the reboot on the dispatcher's thread. If the user
        /// has already rebooted, the timer skips its own shutdown call.
        /// </summary>
        public void DelayedReboot(int milliseconds)
        {
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(milliseconds);

                // Ensure that user hasn't initiated the reboot
                if (m_UserInvokedReboot == false)
                    ValleNiaApplication.Dispatcher.Invoke((System.Action)QuitAndReboot);
            });
        }
        #endregion

        #region Binding Properties
        public ICommand RebootCommand
        {
            get
            {
                return m_RebootCommand;
            }
        }
        #endregion

        #region Private methods
        void OnRebootCommand()
        {
            // Set before the shutdown call so a pending timer does not issue a second one.
            m_UserInvokedReboot = true;
            QuitAndReboot();

            // Invoking shutdown.exe injects shutdown messages in to the window's message pump queue. This
            // blocking event further prevents us from processing those messages.
            MainWindowBaseViewModel.AutoBlockingEvent.Set();
        }

        private void QuitAndReboot()
        {
            // /r restarts, /f closes running programs without prompting, and /t 10 waits ten
            // seconds first.
            Process.Start("shutdown.exe", "/r /f /t 10");
        }
        #endregion
    }
}
