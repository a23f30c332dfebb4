/*
 * Shows message boxes and open or save file dialogs behind IDialogService. Message boxes go to an
 * IMessageBoxServiceIde looked up in the service container on every call, with WinForms enum
 * values cast to the Peldevio enums and the result cast back. File dialogs copy a settings object
 * into a Microsoft.Win32 dialog, show it modally, then write the selected file names back into
 * that same settings object, so callers read the outcome from both the return value and the
 * settings.
 */
using System.Windows.Forms;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.FrameworkDialogs
{
    public class DialogService : IDialogService
    {
        #region ShowMessageBox

        public DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
                                           MessageBoxDefaultButton defaultButton)
        {
            var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            // The enum casts convert by numeric value between each pair; if no service is
            // registered nothing is shown and None is returned.
            return (messageBoxService != null) ? (DialogResult)messageBoxService.Show(text, caption, (PeldevioMessageBoxButtons)buttons, (PeldevioMessageBoxIcon)icon, (PeldevioMessageBoxDefaultButton)defaultButton, PeldevioDialogResult.OK) : DialogResult.None;
        }

        #endregion

        #region ShowQuestion

        public bool ShowQuestion(string question, string caption)
        {
            // Button2 (No) is the default button, so Enter answers no; a missing message box
            // service gives None and therefore false.
            var result = ShowMessageBox(question, caption, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            return result == DialogResult.Yes;
        }

        #endregion

        #region ShowOpenFileDialog

        public bool? ShowOpenFileDialog(OpenFileDialogSettings settings)
        {
            Assert.IsNotNull(settings, "settings");

            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();

            dialog.Multiselect = settings.Multiselect;
            dialog.ReadOnlyChecked = settings.ReadOnlyChecked;
            dialog.ShowReadOnly = settings.ShowReadOnly;

            // Type-specific options are set first, then the shared ones, all before ShowDialog so
            // the dialog opens with them.
            InitializeDialog(dialog, settings);

            var dialogResult = dialog.ShowDialog();

            // Runs whatever the dialog returned, so after a cancel the settings still get
            // overwritten; callers should check the result first.
            ExtractDialogSettings(dialog, settings);

            // True on OK, false on cancel; the nullable type follows the Win32 dialog API.
            return dialogResult;
        }

        #endregion

        #region ShowSaveFileDialog

        public bool? ShowSaveFileDialog(SaveFileDialogSettings settings)
        {
            Assert.IsNotNull(settings, "settings");

            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();

            // Copied before the shared settings; the order does not matter since the two sets do
            // not overlap.
            dialog.CreatePrompt = settings.CreatePrompt;
            dialog.OverwritePrompt = settings.OverwritePrompt;

            InitializeDialog(dialog, settings);

            var dialogResult = dialog.ShowDialog();

            ExtractDialogSettings(dialog, settings);

            return dialogResult;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Shared by both dialog types, so only options common to FileDialog are copied here.
        /// </summary>
        static void InitializeDialog(Microsoft.Win32.FileDialog dialog, FileDialogSettings settings)
        {
            dialog.AddExtension = settings.AddExtension;

            #region Strings

            dialog.DefaultExt = settings.DefaultExt;

            dialog.FileName = settings.FileName;

            dialog.Filter = settings.Filter;

            dialog.InitialDirectory = settings.InitialDirectory;

            dialog.Title = settings.Title;

            #endregion

            // FilterIndex is one-based, matching the default of 1 in FileDialogSettings.
            dialog.FilterIndex = settings.FilterIndex;

            dialog.CheckFileExists = settings.CheckFileExists;
            dialog.CheckPathExists = settings.CheckPathExists;
        }

        /// <summary>
        /// FileNames carries every selected path when multiselect is on, FileName the first of
        /// them.
        /// </summary>
        static void ExtractDialogSettings(Microsoft.Win32.FileDialog dialog, FileDialogSettings settings)
        {
            settings.FileName = dialog.FileName;
            settings.FileNames = dialog.FileNames;
        }

        #endregion
    }
}
