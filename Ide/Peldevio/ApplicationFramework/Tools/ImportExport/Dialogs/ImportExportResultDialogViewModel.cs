using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Dialogs;

namespace Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs
{
    /// <summary>
    /// The DialogViewModel for the ResultDialog.
    /// </summary>
    public class ImportExportResultDialogViewModel : DialogBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Shows the LogResultsDialog.
        /// </summary>
        private readonly DelegateCommand<ImportExportResultDialog> _showLogCommand;

        /// <summary>
        /// Contains all logResults that are produced during Import and Export.
        /// </summary>
        private LogItem[] _logResults;

        /// <summary>
        /// The result text of the dialog.
        /// </summary>
        private string _resultText;

        /// <summary>
        /// The number of items that was successfully imported.
        /// </summary>
        private string _numberOfSucessfulItems;

        /// <summary>
        /// The title of the dialog.
        /// </summary>
        private string _dialogTitle;

        /// <summary>
        /// The text to display currently as information description above the input.
        /// </summary>
        private string _informationDescription;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportResultDialogViewModel"/> class.
        /// </summary>
        public ImportExportResultDialogViewModel() : base(CommandType.OkOnly)
        {
            // CanShowLogs reads ErrorListNotEmpty, so the Show Log button is enabled only when
            // there is at least one failed item.
            _showLogCommand = new DelegateCommand<ImportExportResultDialog>(OnShowLog, CanShowLogs);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Contains all items that was not be imported/exported successfully.
        /// </summary>
        public LogItem[] LogResults
        {
            get => _logResults;
            set
            {
                // ErrorListNotEmpty is computed from LogResults, so its change has to be raised by
                // hand here, or bindings to it would keep the old value.
                SetAndFirePropertyChanged(() => LogResults, ref _logResults, value);
                // Whether the command's CanExecute is queried again depends on DelegateCommand;
                // this line only notifies property bindings.
                FirePropertyChanged(() => ErrorListNotEmpty);
            }
        }

        public string DialogTitle
        {
            get => _dialogTitle;
            set => SetAndFirePropertyChanged(() => DialogTitle, ref _dialogTitle, value);
        }

        /// <summary>
        /// The information description text.
        /// </summary>
        public string InformationDescription
        {
            get => _informationDescription;
            set => SetAndFirePropertyChanged(() => InformationDescription, ref _informationDescription, value);
        }

        /// <summary>
        /// Gets or sets the ResultText.
        /// </summary>
        public string ResultText
        {
            get => _resultText;
            set => SetAndFirePropertyChanged(() => ResultText, ref _resultText, value);
        }

        /// <summary>
        /// Gets or sets the number of items that was successfully imported.
        /// </summary>
        public string NumberOfSuccessfulItems
        {
            get => _numberOfSucessfulItems;
            set => SetAndFirePropertyChanged(() => NumberOfSuccessfulItems, ref _numberOfSucessfulItems, value);
        }

        /// <summary>
        /// Gets a value indicating whether ErrorListNotEmpty.
        /// </summary>
        public bool ErrorListNotEmpty
        {
            // Null and an empty array both count as "no errors", so callers may leave LogResults
            // unset when everything succeeded.
            get { return LogResults != null && LogResults.Length > 0; }
        }

        public ICommand ShowLogCommand
        {
            get
            {
                return _showLogCommand;
            }
        }

        #endregion

        /// <summary>
        /// Determines whether the ShowlogCommand can be executed.
        /// </summary>
        private bool CanShowLogs(ImportExportResultDialog obj)
        {
            // The command parameter is ignored; availability depends only on the log contents.
            return ErrorListNotEmpty;
        }

        /// <summary>
        /// Shows the log dialog with the import/export log.
        /// </summary>
        /// <param name="resultDialogWindow">The ImportExportResultDialog instance.</param>
        private void OnShowLog(ImportExportResultDialog resultDialogWindow)
        {
            // Shown modally, so the result dialog closes only after the user dismisses the log.
            var logResultsDialog = new LogResultsDialog(LogResults);
            logResultsDialog.ShowDialog();
            // The bound command parameter must be the result window itself; closing it here means
            // viewing the log also ends the result dialog.
            resultDialogWindow.Close();
        }
    }
}
