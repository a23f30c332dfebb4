/*
 * Backs a dialog telling the user that a setting is no longer supported, exposing its texts, the
 * visibility of optional sections and two commands. The help command opens the given link through
 * the operating system shell. The confirm command sets ResultState to true, raising a change
 * notification the bound view can react to.
 */
using System;
using System.Windows.Input;
using log4net;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal class SettingNoLongerSupportedDialogViewModel : NotifyPropertyChanged
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SettingNoLongerSupportedDialogViewModel));

        /// <summary>
        /// Stays null until ConfirmCommand runs, and nothing here sets it to false.
        /// </summary>
        private bool? resultState;

        public SettingNoLongerSupportedDialogViewModel(string title, string message, string moreInformation, string linkName, string link, string showBuildErrorMessage)
        {
            Title = title;
            Message = message;
            MoreInformation = moreInformation;
            HelpLinkName = linkName;
            ShowBuildErrorMessage = showBuildErrorMessage;

            // Keyed on the link name rather than the link itself, so a link name without a link
            // still shows the section.
            MoreInformationVisibility = moreInformation != null || HelpLinkName != null
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;

            // Without a link, HelpNavigateCommand stays null and there is nothing to execute.
            if (link != null)
            {
                HelpNavigateCommand = new DelegateCommand( () =>
                {
                    try
                    {
                         System.Diagnostics.Process.Start(link);
                    }
                    catch (Exception exception)
                    {
                        // Failures to open the link are logged and swallowed, so the dialog stays
                        // usable.
                        Log.Error("Failed to navigate to help link for setting is no longer supported. Link: " +
                                  link, exception);
                    }
                });
            }

            ConfirmCommand = new DelegateCommand( () => { ResultState = true; });

            IsBuildErrorSuppressed = false;
        }

        public ICommand HelpNavigateCommand { get; }

        public ICommand ConfirmCommand { get; }

        public string Title { get; set; }

        public string Message { get; set; }

        public string MoreInformation { get; set; }

        public string HelpLinkName { get; set; }

        public string ShowBuildErrorMessage { get; set; }

        public System.Windows.Visibility MoreInformationVisibility { get; set; }

        /// <summary>
        /// Recomputed on each read, but setting ShowBuildErrorMessage raises no change notification
        /// for it.
        /// </summary>
        public System.Windows.Visibility ShowBuildErrorMessageVisibility => ShowBuildErrorMessage != null? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        public bool? ResultState
        {
            get => resultState;
            set => SetAndFirePropertyChanged(() => ResultState, ref resultState, value);
        }

        public bool IsBuildErrorSuppressed { get; set; }
    }
}
