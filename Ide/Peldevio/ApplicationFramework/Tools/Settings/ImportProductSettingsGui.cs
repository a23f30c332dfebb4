/*
 * Wraps the message boxes used by the import flow. Silent mode, fixed at construction, swaps in
 * SilentMessageBoxService, and each access to messageBox creates a new service instance. Every
 * dialog temporarily sets the WPF application's shutdown mode to OnMainWindowClose and restores
 * the previous mode afterwards.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MessageBox;
using Peldevio.ApplicationFramework.Tools.SilentMode;

namespace Peldevio.ApplicationFramework.Tools.Settings
{
    internal class ImportProductSettingsGui
    {
        IMessageBoxServiceIde messageBox => isInSilentMode ? new SilentMessageBoxService() as IMessageBoxServiceIde : new MessageBoxServiceIde();

        readonly bool isInSilentMode;

        public ImportProductSettingsGui(bool isInSilentMode)
        {
            this.isInSilentMode = isInSilentMode;
        }

        public bool ShowConfirmationDialog(string message, string title)
        {
            // Yes is also the default button, and any other result counts as a refusal.
            var result = ShowMessageBoxInTopMost(message, title, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioDialogResult.Yes);
            return result == PeldevioDialogResult.Yes;
        }

        public void ShowImportReport(string mainMessage, string title)
        {
            ShowMessageBoxInTopMost(mainMessage, title,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
        }

        public void ShowWarning(string message, string title)
        {
            ShowMessageBoxInTopMost(message, title,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
        }

        PeldevioDialogResult ShowMessageBoxInTopMost(string message, string title,
            PeldevioMessageBoxButtons buttons, PeldevioMessageBoxIcon icon, PeldevioDialogResult defaultButton)
        {
            // Under WPF's default OnLastWindowClose, closing a dialog shown while no other window
            // is open would end the application; this step needs Application.Current to be
            // non-null.
            var initialIterationShutdownMode = Application.Current.ShutdownMode;
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            var result = messageBox.Show(message, title, buttons, icon, defaultButton);
            Application.Current.ShutdownMode = initialIterationShutdownMode;
            return result;
        }
    }
}
