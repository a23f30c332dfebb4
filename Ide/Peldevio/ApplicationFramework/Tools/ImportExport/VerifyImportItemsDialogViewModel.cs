/*
 * Backs the dialog that lists the items an import will add, delete or merge. Assigning one of the
 * three item lists rewrites the matching group-box caption with that list's count and raises
 * change notifications for both. The captions start at a count of 0. ExecuteCommand saves settings
 * through SaveSettings, and LoadSettings is called once from the constructor.
 */
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class VerifyImportItemsDialogViewModel : LocalViewModel
    {
        #region Fields

        private LocalDelegateCommand executeCommand;

        private IEnumerable<string> addItems;
        private IEnumerable<string> removeItems;
        private IEnumerable<string> mergeItems;
        private bool deleteUnused;
        private string addItemsGroupBoxString;
        private string deleteItemsGroupBoxString;
        private string mergeItemsGroupBoxString;

        #endregion

        #region Constructor

        public VerifyImportItemsDialogViewModel()
        {
            this.AddItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToAdd, 0);
            this.MergeItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToMerge, 0);
            this.DeleteItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToDelete, 0);

            // LoadSettings is virtual, so an override runs before the derived class's constructor
            // body and cannot rely on fields that body sets.
            this.LoadSettings();
        }

        #endregion

        #region Command

        /// <summary>
        /// The command is created on first read and reused afterwards, so every binding sees the
        /// same command instance.
        /// </summary>
        public ICommand ExecuteCommand
        {
            get
            {
                if (this.executeCommand == null)
                {
                    this.executeCommand = new LocalDelegateCommand(this, this.OnExecute, this.CanExecute);
                }
                return this.executeCommand;
            }
        }

        /// <summary>
        /// Returns true unconditionally, so CanExecute always allows the command.
        /// </summary>
        private bool IsValidRules()
        {
            return true;
        }

        private void OnExecute()
        {
            this.SaveSettings();
        }

        private bool CanExecute()
        {
            return this.IsValidRules();
        }

        #endregion

        #region Methods

        private void SaveSettings()
        {
        }

        protected virtual void LoadSettings()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// The caption setters raise no notification themselves; the item-list setters raise it
        /// after changing a caption.
        /// </summary>
        public string AddItemsGroupBoxString
        {
            get { return this.addItemsGroupBoxString; }
            set { this.addItemsGroupBoxString = value; }
        }
        public string DeleteItemsGroupBoxString
        {
            get { return this.deleteItemsGroupBoxString; }
            set { this.deleteItemsGroupBoxString = value; }
        }
        public string MergeItemsGroupBoxString
        {
            get { return this.mergeItemsGroupBoxString; }
            set { this.mergeItemsGroupBoxString = value; }
        }
        public IEnumerable<string> AddItems
        {
            get { return this.addItems; }
            set
            {
                // Compares references, so reassigning the same collection instance returns here
                // even if its contents have changed.
                if (this.addItems == value)
                    return;

                this.addItems = value;
                // Count() enumerates value, which must not be null, and a lazy query is enumerated
                // again by whatever later reads AddItems. Three items give the to-add caption
                // formatted with 3.
                this.AddItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToAdd, value.Count());
                this.FirePropertyChanged(() => this.AddItemsGroupBoxString);

                this.FirePropertyChanged(() => this.AddItems);
            }
        }

        public IEnumerable<string> RemoveItems
        {
            get { return this.removeItems; }
            set
            {
                if (this.removeItems == value)
                    return;

                this.removeItems = value;
                // RemoveItems drives the caption named DeleteItemsGroupBoxString.
                this.DeleteItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToDelete, value.Count());
                this.FirePropertyChanged(() => this.RemoveItems);
                this.FirePropertyChanged(() => this.DeleteItemsGroupBoxString);
            }
        }

        public IEnumerable<string> MergeItems
        {
            get { return this.mergeItems; }
            set
            {
                if (this.mergeItems == value)
                    return;

                this.mergeItems = value;
                this.MergeItemsGroupBoxString = string.Format(TextsIde.VerifyImportItemsItemsToMerge, value.Count());
                this.FirePropertyChanged(() => this.MergeItemsGroupBoxString);
                this.FirePropertyChanged(() => this.MergeItems);
            }
        }

        public bool DeleteUnused
        {
            get { return this.deleteUnused; }
            set
            {
                // Raises a notification only when the flag actually changes.
                if (this.deleteUnused == value)
                    return;

                this.deleteUnused = value;
                this.FirePropertyChanged(() => this.DeleteUnused);
            }
        }

        #endregion
    }
}
