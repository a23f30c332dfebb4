using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    /// <summary>
    /// ViewModel to handle name conflicts during the import
    /// </summary>
    public class ImportExportMergeViewModel : DialogBaseViewModel, System.ComponentModel.INotifyDataErrorInfo
    {
        /// <summary>
        /// Errors saved by name
        /// </summary>
        private readonly Dictionary<string, ICollection<string>> _errorsByPropertyName = new Dictionary<string, ICollection<string>>();
        /// <summary>
        /// Dialog title 
        /// </summary>
        private string _dialogTitle;
        /// <summary>
        /// Information description for the error
        /// </summary>
        private string _informationDescription;
        /// <summary>
        /// Name of the item that is being imported
        /// </summary>
        private string _importedItem;
        /// <summary>
        /// Name of the item that already exists
        /// </summary>
        private string _existingItem;
        /// <summary>
        /// Current name of the item that should be renamed
        /// </summary>
        private string _currentName;
        /// <summary>
        /// The new name that must be unique
        /// </summary>
        private string _newName;
        /// <summary>
        /// If true, the current behavior is used for all other items
        /// </summary>
        private bool _applyForAllObjects;
        /// <summary>
        /// Button to change the name in a dialog
        /// </summary>
        private readonly AutoDelegateCommand _changeCommand;
        /// <summary>
        /// Button to overwrite an existing item in a dialog
        /// </summary>
        private readonly AutoDelegateCommand _overwriteCommand;
        /// <summary>
        /// Button to merge an existing item with an imported one
        /// </summary>
        private readonly AutoDelegateCommand _mergeCommand;
        /// <summary>
        /// Button to skip a single object
        /// </summary>
        private readonly AutoDelegateCommand _skipCommand;
        /// <summary>
        /// Button to cancel the object import
        /// </summary>
        private readonly AutoDelegateCommand _cancelAddCommand;
        /// <summary>
        /// Flag to enable the change behavior
        /// </summary>
        private bool _isChangeEnabled;
        /// <summary>
        /// Flag to enable the overwrite behavior
        /// </summary>
        private bool _isOverwriteEnabled;
        /// <summary>
        /// Flag to enable the merge behavior
        /// </summary>
        private bool _isMergeEnabled;
        /// <summary>
        /// Flag to enable the skip behavior
        /// </summary>
        private bool _isSkipEnabled;
        /// <summary>
        /// Flag to enable the cancel behavior
        /// </summary>
        private bool _isCancelEnabled;
        /// <summary>
        /// The selected default button of this dialog
        /// </summary>
        private MergeAction _defaultButton;
        /// <summary>
        /// Used to notify the UI of errors
        /// </summary>
        public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;
        /// <summary>
        /// Result for the displayed dialog
        /// </summary>
        private MergeAction _dialogResult;
        /// <summary>
        /// Possible merge actions
        /// </summary>
        private MergeAction _possibleMergeActions;

        /// <summary>
        /// Constructor
        /// </summary>
        public ImportExportMergeViewModel() : base(CommandType.OkOnly)
        {
            // Each button gets its own command that records its MergeAction and closes the dialog,
            // so the result is read from MergeDialogResult after close, not from the OkOnly base
            // command.
            _overwriteCommand = new AutoDelegateCommand(OnOverwriteCommand);
            _changeCommand = new AutoDelegateCommand(OnChangeCommand);
            _mergeCommand = new AutoDelegateCommand(OnMergeCommand);
            _skipCommand = new AutoDelegateCommand(OnSkipCommand);
            _cancelAddCommand = new AutoDelegateCommand(OnCancelAddCommand);
            // Any property change re-evaluates the button enable states, so a NewName edit that
            // adds or clears an error updates the buttons without further wiring.
            PropertyChanged += ImportExportMergeViewModel_PropertyChanged;
        }

        /// <summary>
        /// Flag to provide a global state for errors.
        /// </summary>
        public bool HasErrors => _errorsByPropertyName.Count > 0;

        /// <summary>
        /// Retrieve the errors for the given property name.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public IEnumerable GetErrors(string propertyName)
        {
            // A null or empty name asks for entity-level errors; none are kept, so null is
            // returned, which WPF treats as no errors.
            if (string.IsNullOrEmpty(propertyName) || !_errorsByPropertyName.ContainsKey(propertyName))
            {
                return null;
            }

            return _errorsByPropertyName[propertyName];
        }

        /// <summary>
        /// Raises additional data changed events to refresh the IsEnabled state.
        /// </summary>
        private void ImportExportMergeViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This also runs when the Is...Enabled setters fire; the recomputed values match, so
            // assuming SetAndFirePropertyChanged skips equal values, the recursion stops after one
            // round.
            DetermineCommandEnableStates();
        }

        /// <summary>
        /// Checks which buttons should be enabled or not in the dialog
        /// </summary>
        private void DetermineCommandEnableStates()
        {
            // Cancel and Skip stay available even while NewName is invalid, so the user can always
            // leave a clash without typing a valid name.
            IsCancelEnabled = PossibleMergeActions.HasFlag(MergeAction.Cancel);
            // Merge, Change and Overwrite depend on HasErrors, which covers every property; today
            // only NewName is validated, so an empty new name disables all three.
            IsMergeEnabled = PossibleMergeActions.HasFlag(MergeAction.Merge) && !HasErrors;
            IsChangeEnabled = PossibleMergeActions.HasFlag(MergeAction.Change) && !HasErrors;
            IsOverwriteEnabled = PossibleMergeActions.HasFlag(MergeAction.Overwrite) && !HasErrors;
            IsSkipEnabled = PossibleMergeActions.HasFlag(MergeAction.Skip);
        }

        /// <summary>
        /// Called when the change button is clicked
        /// </summary>
        private void OnChangeCommand()
        {
            // The result must be set before IsClosed, because the caller reads MergeDialogResult
            // once the dialog has closed.
            MergeDialogResult = MergeAction.Change;
            IsClosed = true;
        }

        /// <summary>
        /// Called when the overwrite button is clicked
        /// </summary>
        private void OnOverwriteCommand()
        {
            MergeDialogResult = MergeAction.Overwrite;
            IsClosed = true;
        }

        /// <summary>
        /// Called when the merge button is clicked
        /// </summary>
        private void OnMergeCommand()
        {
            MergeDialogResult = MergeAction.Merge;
            IsClosed = true;
        }

        /// <summary>
        /// Called when the skip button is clicked
        /// </summary>
        private void OnSkipCommand()
        {
            MergeDialogResult = MergeAction.Skip;
            IsClosed = true;
        }

        /// <summary>
        /// Called when the cancel add button is clicked
        /// </summary>
        private void OnCancelAddCommand()
        {
            MergeDialogResult = MergeAction.Cancel;
            IsClosed = true;
        }

        #region Properties
        /// <summary>
        /// Plain field with no change notification, since nothing binds to it; it is only read
        /// after the dialog closes, and stays at the enum's default value if the window is closed
        /// any other way.
        /// </summary>
        public MergeAction MergeDialogResult
        {
            get => _dialogResult;
            set => _dialogResult = value;
        }

        /// <summary>
        /// This setter fires no PropertyChanged, so the enable states are recomputed explicitly
        /// here; without that, setting the allowed actions would leave the buttons in their old
        /// state.
        /// </summary>
        public MergeAction PossibleMergeActions
        {
            get => _possibleMergeActions;
            set
            {
                // MergeAction is used as a flag set; for example Skip combined with Cancel enables
                // only those two buttons.
                _possibleMergeActions = value;
                DetermineCommandEnableStates();
            }
        }

        public bool IsChangeEnabled
        {
            get => _isChangeEnabled;
            set => SetAndFirePropertyChanged(() => IsChangeEnabled, ref _isChangeEnabled, value);
        }

        public bool IsOverwriteEnabled
        {
            get => _isOverwriteEnabled;
            set => SetAndFirePropertyChanged(() => IsOverwriteEnabled, ref _isOverwriteEnabled, value);
        }

        public bool IsMergeEnabled
        {
            get => _isMergeEnabled;
            set => SetAndFirePropertyChanged(() => IsMergeEnabled, ref _isMergeEnabled, value);
        }

        public bool IsSkipEnabled
        {
            get => _isSkipEnabled;
            set => SetAndFirePropertyChanged(() => IsSkipEnabled, ref _isSkipEnabled, value);
        }

        public bool IsCancelEnabled
        {
            get => _isCancelEnabled;
            set => SetAndFirePropertyChanged(() => IsCancelEnabled, ref _isCancelEnabled, value);
        }

        public string DialogTitle
        {
            get => _dialogTitle;
            set => SetAndFirePropertyChanged(() => DialogTitle, ref _dialogTitle, value);
        }

        public string InformationDescription
        {
            get => _informationDescription;
            set => SetAndFirePropertyChanged(() => InformationDescription, ref _informationDescription, value);
        }

        public string ImportedItem
        {
            get => _importedItem;
            set => SetAndFirePropertyChanged(() => ImportedItem, ref _importedItem, value);
        }

        public string ExistingItem
        {
            get => _existingItem;
            set => SetAndFirePropertyChanged(() => ExistingItem, ref _existingItem, value);
        }

        public string CurrentName
        {
            get => _currentName;
            set => SetAndFirePropertyChanged(() => CurrentName, ref _currentName, value);
        }

        public string NewName
        {
            get => _newName;
            set
            {
                // The error is recorded before the value is stored and PropertyChanged fires, so
                // the enable-state refresh that PropertyChanged triggers already sees the current
                // HasErrors.
                SetError(nameof(NewName), value);
                SetAndFirePropertyChanged(() => NewName, ref _newName, value);
            }
        }

        /// <summary>
        /// When true, the caller can reuse the chosen action for later conflicts instead of showing
        /// the dialog again.
        /// </summary>
        public bool ApplyForAllObjects
        {
            get => _applyForAllObjects;
            set => SetAndFirePropertyChanged(() => ApplyForAllObjects, ref _applyForAllObjects, value);
        }

        public MergeAction DefaultButton
        {
            get => _defaultButton;
            set => SetAndFirePropertyChanged(() => DefaultButton, ref _defaultButton, value);
        }

        #endregion

        #region commands
        public ICommand ChangeCommand => _changeCommand;

        public ICommand OverwriteCommand => _overwriteCommand;

        public ICommand MergeCommand => _mergeCommand;

        public ICommand SkipCommand => _skipCommand;

        public ICommand CancelAddCommand => _cancelAddCommand;

        #endregion

        /// <summary>
        /// Sets an error message for the given property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="newValue"></param>
        private void SetError(string propertyName, string newValue)
        {
            // Whitespace-only names count as empty, so "   " gets the same NameMustNotBeEmpty
            // error as null or "".
            if (string.IsNullOrWhiteSpace(newValue))
            {
                // Replaces any previous error list, so NewName never holds more than one message.
                _errorsByPropertyName[propertyName] = new List<string> {TextsIde.NameMustNotBeEmpty};
            }
            else
            {
                // Remove does nothing if there was no entry, so clearing a valid name twice is
                // harmless.
                _errorsByPropertyName.Remove(propertyName);
            }

            // The handler is copied to a local before the null check so an unsubscribe between the
            // check and the call cannot cause a NullReferenceException.
            var handler = ErrorsChanged;
            if (handler == null)
            {
                return;
            }

            // ErrorsChanged fires on every set, even if the error state did not change; the
            // binding then queries GetErrors again.
            handler(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
        }
    }
}
