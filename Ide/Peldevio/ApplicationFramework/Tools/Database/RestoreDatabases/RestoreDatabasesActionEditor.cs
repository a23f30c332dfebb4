/*
 * Edits a restore action that holds two boolean parameters, one selecting the main database and
 * one the non-volatile database. The editor gives its browse control itself as binding source and
 * offers a configure command. That command opens a dialog filled with the current parameter values
 * and writes them back only when the dialog is confirmed.
 */
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Database.RestoreDatabases
{
    public class RestoreDatabasesActionEditor : ActionEditorViewModelBase
    {
        /// <summary>
        /// Parameter keys used for the defaults, the reads and the writes alike.
        /// </summary>
        private const string MainDatabase = "mainDatabase";

        private const string NonVolatileDatabase = "nonVolatileDatabase";
        private readonly ICommand _configureCommand;
        private readonly RestoreDatabasesBrowseControl _restoreDatabasesBrowseControl = new RestoreDatabasesBrowseControl();
        private string _tempTitle;

        public RestoreDatabasesActionEditor()
        {
            // The browse control binds to this editor's ConfigureCommand and ConfigureButtonText;
            // Dispose clears this link.
            _restoreDatabasesBrowseControl.DataContext = this;

            _configureCommand = new DelegateCommand(ExecuteConfigureCommand);
        }

        public ICommand ConfigureCommand
        {
            get { return _configureCommand; }
        }

        public override object Control
        {
            get { return _restoreDatabasesBrowseControl; }
        }

        public string ConfigureButtonText
        {
            get
            {
                // The text comes from a shared import-dialog resource; the field keeps only the
                // last value returned.
                _tempTitle = Peldevio.ApplicationFramework.Resources.Texts.TextsIde.ImportDialog_ConnectedFileRulesButtonText;
                return _tempTitle;
            }
        }

        protected override void InitActionParameterValues()
        {
            // Defaults: main database selected, non-volatile database not.
            SetDefaultActionParameterIfNotSet(MainDatabase, true);
            SetDefaultActionParameterIfNotSet(NonVolatileDatabase, false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Detaches the control so it no longer points back at this disposed editor.
            _restoreDatabasesBrowseControl.DataContext = null;
        }

        private void ExecuteConfigureCommand()
        {
            // The casts expect both parameters to hold booleans; any other value throws.
            var viewModel = new RestoreDatabasesViewModel {MainDatabase = (bool) GetActionParameterInfoValue(MainDatabase), NonVolatileDatabase = (bool) GetActionParameterInfoValue(NonVolatileDatabase)};

            var dialog = new RestoreDatabasesDialog {DataContext = viewModel};

            dialog.ShowDialog();

            // A dialog that is closed or cancelled, giving null or false, leaves the stored
            // parameters unchanged.
            if (viewModel.DialogResult == null || viewModel.DialogResult == false)
            {
                return;
            }

            SetActionParameter(MainDatabase, viewModel.MainDatabase);
            SetActionParameter(NonVolatileDatabase, viewModel.NonVolatileDatabase);
        }
    }
}
