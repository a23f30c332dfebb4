/*
 * View model for a dialog that lists files with a checkbox each, all checked at the start. The
 * constructor turns a map of path to error text into display entries. Toggling one file recomputes
 * the select-all box from every file's value. The select-all command sets every file to the
 * clicked checkbox's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using TransferGUI.Resources;

namespace TransferGUI.ViewModels.Dialogs
{
    class OverwriteDialog : DialogViewModel
    {
        private const short LineLength = 80;

        public ICommand SelectAll { get; }
        private bool selectAllCheckbox;
        public bool SelectAllCheckbox
        {
            get => selectAllCheckbox;
            set
            {
                if (selectAllCheckbox == value) return;
                selectAllCheckbox = value;
                RaisePropertyChanged(nameof(SelectAllCheckbox));
            }
        }

        private IDictionary<FileEntry, bool> fileNameCheckboxes;
        public IDictionary<FileEntry, bool> FileNameCheckboxes
        {
            get => fileNameCheckboxes;
            set
            {
                if (Equals(fileNameCheckboxes, value)) return;
                fileNameCheckboxes = value;
                RaisePropertyChanged(nameof(FileNameCheckboxes));
            }
        }

        public ICommand FileCheckBoxToggled { get; }
        private ICommand confirm;
        public ICommand Confirm
        {
            get => confirm;
            set
            {
                if (Equals(confirm, value)) return;
                confirm = value;
                RaisePropertyChanged(nameof(Confirm));
            }
        }

        /// <summary>
        /// The message text is passed through InsertLineBreakAfter with LineLength, 80.
        /// </summary>
        public string OverwriteDialogBoldMessage => StringExtensions.InsertLineBreakAfter(TransferTexts.OverwriteDialogBoldMessage, LineLength);

        public OverwriteDialog(IDictionary<string, string> fileNameCheckboxes)
        {
            // Each entry starts checked, so the select-all box is set to true to match.
            FileNameCheckboxes = fileNameCheckboxes.ToDictionary(kvp => new FileEntry { FullName = kvp.Key, PrettyName = PrettifyFileName(kvp) }, kvp => true);
            SelectAll = new RelayCommand(SelectAllCheckboxes, null);

            SelectAllCheckbox = true;

            FileCheckBoxToggled = new RelayCommand(_ => FileCheckBoxes(), null);
        }

        private static string PrettifyFileName(KeyValuePair<string, string> fileNameAndError)
        {
            // Error text is appended in parentheses only when non-empty; for example, path
            // "C:\x\a.txt" with error "locked" yields "a.txt (locked)".
            var error = string.IsNullOrEmpty(fileNameAndError.Value) ? string.Empty : $" ({fileNameAndError.Value})";
            // The prefix is added only when the full path contains FileType_Directory, compared
            // ordinally.
            var directoryIndicator = StringExtensions.NotContains(fileNameAndError.Key, TransferTexts.FileType_Directory, StringComparison.Ordinal) ? string.Empty : TransferTexts.FileType_Directory_Indicator;

            return $"{directoryIndicator}{Path.GetFileName(fileNameAndError.Key)}{error}";
        }

        private void FileCheckBoxes()
        {
            var values = FileNameCheckboxes.Values.ToList();
            // An empty dictionary gives true, since All holds vacuously.
            SelectAllCheckbox = values.All(b => b);
        }

        private void SelectAllCheckboxes(object checkbox)
        {
            // Assigning a new instance passes the Equals check, so the change notification is
            // raised.
            FileNameCheckboxes = new Dictionary<FileEntry, bool>(FileNameCheckboxes);
            // The parameter must be a CheckBox; a null IsChecked counts as unchecked.
            FileNameCheckboxes.Keys.ToList().ForEach(k => FileNameCheckboxes[k] = ((System.Windows.Controls.CheckBox) checkbox).IsChecked == true);
        }
    }
}
