/*
 * Collects build errors and warnings as a bound list of item view models and exposes them to other
 * parts of the IDE through IErrorListService. Compiler results enter through the Add overloads.
 * They are turned into ErrorListItem values carrying severity, text, file, position and error
 * number, then wrapped as ErrorListItemViewModel entries in Items. Add(CompilerError) and Clear
 * check PeldevioApplication.InvokeRequired and re-post themselves asynchronously, so those calls
 * may return before the list changes. The interface members are explicit wrappers over protected
 * virtual members. Running ItemSelectedCommand while an item is selected raises ErrorSelected, and
 * handlers read the chosen item through the service's SelectedItem.
 */
namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels
{
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;

    public class ErrorListViewModel : IErrorListService
    {
        #region Fields

        /// <summary>
        /// Backing delegate for ErrorSelected; handlers added through the protected event or the
        /// interface event both land here, and FireErrorSelected invokes it.
        /// </summary>
        private EventHandler errorSelected;

        private DelegateCommand itemSelectedCommand;

        /// <summary>
        /// Readonly, so a view bound to Items keeps the same collection instance; only its contents
        /// are added to, removed from or cleared.
        /// </summary>
        private readonly ObservableCollection<ErrorListItemViewModel> items;

        /// <summary>
        /// Plain field with no change notification; setting SelectedItem raises no property-changed
        /// event.
        /// </summary>
        private ErrorListItemViewModel selectedItem;
        #endregion

        #region Constructors and Destructors

        public ErrorListViewModel()
        {
            this.items = new ObservableCollection<ErrorListItemViewModel>();

            // The command runs itemSelected, which only raises ErrorSelected if SelectedItem is
            // set when the command executes.
            this.ItemSelectedCommand = new DelegateCommand(this.itemSelected);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the item selected command.
        /// </summary>
        /// <value>
        /// The item selected command.
        /// </value>
        public DelegateCommand ItemSelectedCommand
        {
            get
            {
                return this.itemSelectedCommand;
            }
            private set
            {
                this.itemSelectedCommand = value;
            }
        }

        /// <summary>
        /// Gets the collection of errors.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public ObservableCollection<ErrorListItemViewModel> Items
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public ErrorListItemViewModel SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                this.selectedItem = value;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// This event is fired when an item in the error list is double clicked.
        /// </summary>
        [Category("Action")]
        [Description("Occurs when an error or warning is double clicked in the list.")]
        [Browsable(true)]
        protected virtual event EventHandler ErrorSelected
        {
            add
            {
                this.errorSelected += value;
            }

            remove
            {
                this.errorSelected -= value;
            }
        }
        #endregion

        #region Properties

        protected virtual Interfaces.ErrorListItem SelectedError
        {
            get
            {
                var item = this.SelectedItem;
                // Null when nothing is selected; otherwise the model item wrapped by the selected
                // view model.
                return item?.ErrorListItem;
            }
        }
        #endregion

        #region Protected Methods

        protected virtual void Add(CompilerErrorCollection compilerErrors)
        {
            // Each error goes through the single-error overload, so each one is marshalled
            // separately when this runs off the UI thread.
            foreach (CompilerError error in compilerErrors)
            {
                this.Add(error);
            }
        }

        protected virtual void Add(CompilerError compilerError)
        {
            // On a background thread the same method is queued asynchronously with the same error
            // and this call returns at once; the queued call then sees InvokeRequired false and
            // adds the item.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous<CompilerError>(this.Add, compilerError);
                return;
            }

            this.Items.Add(new ErrorListItemViewModel(convert(compilerError)));
        }

        protected virtual void AddNewCompilerError(string errorText, bool isWarning)
        {
            var errorLevel = isWarning ? ErrorListSeverity.Warning : ErrorListSeverity.Error;
            // Only severity and text are set; file, position, error number and the last field stay
            // null.
            this.add(new ErrorListItem(errorLevel, errorText, null, null, null, null));
        }

        protected virtual void Clear()
        {
            // Same re-posting as Add, so items still present right after an off-thread call are
            // removed only once the queued call runs.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(this.Clear);
                return;
            }

            this.Items.Clear();
        }
        #endregion
        #region Explicit Interface Implementations

        event EventHandler IErrorListService.ErrorSelected
        {
            add
            {
                this.ErrorSelected += value;
            }

            remove
            {
                this.ErrorSelected -= value;
            }
        }

        Interfaces.ErrorListItem IErrorListService.SelectedItem
        {
            get
            {
                return this.SelectedError;
            }
        }

        #endregion

        #region Private Methods

        private static ErrorListItem convert(CompilerError compilerError)
        {
            var errorLevel = compilerError.IsWarning ? ErrorListSeverity.Warning : ErrorListSeverity.Error;

            var location = new TextFilePosition(compilerError.Line, compilerError.Column);
            return new ErrorListItem(errorLevel, compilerError.ErrorText, compilerError.FileName, location, compilerError.ErrorNumber, null);
        }

        #endregion

        #region Implementations

        void IErrorListService.Add(CompilerErrorCollection compilerErrors)
        {
            this.Add(compilerErrors);
        }

        void IErrorListService.Add(CompilerError compilerError)
        {
            this.Add(compilerError);
        }

        void IErrorListService.AddNewCompilerError(string errorText, bool isWarning)
        {
            this.AddNewCompilerError(errorText, isWarning);
        }

        void IErrorListService.Clear()
        {
            this.Clear();
        }

        void IErrorListService.Add(ErrorListSeverity severity, string text)
        {
            this.add(severity, text);
        }

        IReadOnlyList<Interfaces.ErrorListItem> IErrorListService.Items
        {
            // Builds a new array on every read, so later changes to Items don't show up in a list
            // already handed out.
            get { return this.Items.Select(error => error.ErrorListItem).ToArray(); }
        }

        void IErrorListService.Add(Interfaces.ErrorListItem errorListItem)
        {
            this.add(errorListItem);
        }

        public void RemoveRange(IEnumerable<Interfaces.ErrorListItem> errorListItems)
        {
            // Matching uses the ErrorListItem wrapped by each view model, through that type's
            // equality and hash code; duplicates in the argument collapse in the set, and entries
            // not in the list are ignored.
            var items = new HashSet<Interfaces.ErrorListItem>(errorListItems);
            // Walks backwards so RemoveAt only shifts entries already visited and none is skipped.
            // Example: Items [A, B, A] with A to remove: i=2 removes A, i=1 keeps B, i=0 removes
            // A, leaving [B].
            for (var i = this.Items.Count - 1; i >= 0; i--)
            {
                if (!items.Contains(this.Items[i].ErrorListItem))
                {
                    continue;
                }

                this.Items.RemoveAt(i);
            }
        }

        private void add(ErrorListSeverity severity, string text)
        {
            this.Items.Add(new ErrorListItemViewModel(new ErrorListItem(severity, text, null, null, null, null)));
        }

        private void add(ErrorListItem errorListItem)
        {
            this.Items.Add(new ErrorListItemViewModel(errorListItem));
        }

        #endregion

        /// <summary>
        /// Target of ItemSelectedCommand; a run with no selection raises nothing.
        /// </summary>
        private void itemSelected()
        {
            if (this.SelectedItem == null)
            {
                return;
            }

            this.FireErrorSelected();
        }

        protected virtual void FireErrorSelected()
        {
            // Handlers get this view model as sender and empty arguments, so they must read the
            // selection from SelectedItem; with no handlers attached nothing happens.
            this.errorSelected?.Invoke(this, EventArgs.Empty);
        }
    }
}
