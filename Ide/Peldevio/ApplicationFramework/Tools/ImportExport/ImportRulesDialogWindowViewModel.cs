/*
 * Holds the state behind the import rules dialog: the rules text and three flags, each of which
 * raises a change notification only when its value actually changes, plus one command whose
 * availability comes from IsValidRules. The constructor sets the rules text to empty before
 * calling the overridable LoadSettings hook, so an override finds a non-null string.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportRulesDialogWindowViewModel : LocalViewModel
    {
        private string importRules;
        private LocalDelegateCommand executeCommand;
        private bool deleteUnused;
        private bool showVerificationDialog;
        private bool compareAddresses;

        public ImportRulesDialogWindowViewModel()
        {
            this.importRules = string.Empty;

            this.LoadSettings();
        }

        public ICommand ExecuteCommand
        {
            get
            {
                if (null == this.executeCommand)
                {
                    // Created on first access and cached, so every binding gets the same command
                    // instance; CanExecute is answered by CanExecuteAction, and running the
                    // command goes through ExecuteAction to Execute.
                    this.executeCommand = new LocalDelegateCommand(this, this.ExecuteAction, this.CanExecuteAction);
                }

                return this.executeCommand;
            }
        }

        private bool IsValidRules()
        {
            return true;
        }

        private void Execute()
        {
        }
        
        private void ExecuteAction()
        {
            this.Execute();
        }

        /// <summary>
        /// Hook for derived view models to fill the fields at construction; it runs from the base
        /// constructor, before any derived constructor body has run.
        /// </summary>
        protected virtual void LoadSettings()
        {
        }

        private bool CanExecuteAction()
        {
            return this.IsValidRules();
        }

        public string ImportRules
        {
            get { return this.importRules; }
            set
            {
                // Skipping equal values keeps bindings from being notified when nothing changed;
                // the comparison is by string value, so assigning an identical string raises
                // nothing.
                if (this.importRules == value)
                {
                    return;
                }

                this.importRules = value;
                FirePropertyChanged(() => this.ImportRules);
            }
        }

        public bool DeleteUnused
        {
            get { return this.deleteUnused; }
            set
            {
                // Same guard as ImportRules: setting DeleteUnused to true twice raises one
                // notification, not two.
                if (this.deleteUnused == value)
                {
                    return;
                }

                this.deleteUnused = value;
                FirePropertyChanged(() => this.DeleteUnused);
            }
        }

        public bool ShowVerificationDialog
        {
            get { return this.showVerificationDialog; }
            set
            {
                if (this.showVerificationDialog == value)
                {
                    return;
                }

                this.showVerificationDialog = value;
                FirePropertyChanged(() => this.ShowVerificationDialog);
            }
        }

        public bool CompareAddresses
        {
            get { return this.compareAddresses; }
            set
            {
                if (this.compareAddresses == value)
                {
                    return;
                }

                this.compareAddresses = value;
                FirePropertyChanged(() => this.CompareAddresses);
            }
        }
    }
}
