/*
 * Shows imported items in three multi-select tree views (to add, to merge, to remove), all
 * preselected, and turns the user's final selection back into data. Assigning ImportedProperties
 * builds the trees and also reads the delete map, so that map must come from the one-argument
 * constructor first. After the user confirms, AllSelectedItems gives the chosen add and merge rows
 * and AllItemsToDelete gives the group ids of the chosen removals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Controls.ControllerManager.OpcTreeView;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Interaction logic for VerifyImportItemsDialog.xaml
    /// </summary>
    public partial class VerifyImportItemsDialog : IDisposable
    {
        /// <summary>
        /// Rows grouped by MergeAction; every row must hold an "originalTagName" entry, which names
        /// its tree node and is used to match the selection.
        /// </summary>
        private IDictionary<MergeAction, IList<Dictionary<string, string>>> itemsToAdd;
        private readonly IDictionary<string, string> itemsToDelete;

        /// <summary>
        /// In order for XAML designer to work, you cannot pass parameters to the constructor, 
        /// and that's why zero-argument constructor should be used.
        /// </summary>
        public VerifyImportItemsDialog()
        {
            InitializeComponent();
            // Multi-select lets SelectAll mark every node and lets SelectedItems return more than
            // one item.
            m_AddItemsTreeView.MultiSelect = true;
            m_MergeItemsTreeView.MultiSelect = true;
            m_RemoveItemsTreeView.MultiSelect = true;
            this.MakeMainWindowOwner();
        }

        /// <summary>
        /// Constructor that does initialize data members.
        /// </summary>
        public VerifyImportItemsDialog(IDictionary<string, string> itemsToDelete)
            : this()
        {
            this.itemsToDelete = itemsToDelete;
        }

        public IDictionary<MergeAction, IList<Dictionary<string, string>>> ImportedProperties
        {
            get
            {
                return itemsToAdd;
            }
            set
            {
                // A null value is ignored, keeping the previous rows and leaving the trees as they
                // were.
                if (value == null)
                    return;
               
                itemsToAdd = value;
                InitTreeViews();
            }
        }

        
        private void InitTreeViews()
        {
            // When a key is absent, that tree and its view model list are not touched, so its
            // group box stays collapsed unless an earlier assignment filled it.
            if (itemsToAdd.ContainsKey(MergeAction.Add))
            {
                IList<Dictionary<string, string>> dictionary;
                itemsToAdd.TryGetValue(MergeAction.Add, out dictionary);
                // Select is deferred, so the view model keeps a live query over the row list; a
                // row without "originalTagName" throws KeyNotFoundException.
                var addItems = dictionary.Select(p => p["originalTagName"]);
                this.m_AddItemsTreeView.OpcItems = CreateHierarchyFromOpcItemName(addItems);
                ViewModel.AddItems = addItems;
            }
            if (itemsToAdd.ContainsKey(MergeAction.Merge))
            {
                IList<Dictionary<string, string>> dictionary;
                itemsToAdd.TryGetValue(MergeAction.Merge, out dictionary);
                var mergeItems = dictionary.Select(p => p["originalTagName"]);
                this.m_MergeItemsTreeView.OpcItems = CreateHierarchyFromOpcItemName(mergeItems);
                ViewModel.MergeItems = mergeItems;
            }

            // The delete map is read here unconditionally, which is why it must already be set.
            this.m_RemoveItemsTreeView.OpcItems = CreateHierarchyFromOpcItemName(itemsToDelete.Keys);
            ViewModel.RemoveItems = itemsToDelete.Keys;

            // Every item starts selected, so confirming without changes accepts the whole import.
            this.m_AddItemsTreeView.SelectAll();
            this.m_MergeItemsTreeView.SelectAll();
            this.m_RemoveItemsTreeView.SelectAll();

            // A group box is shown only when its list is non-null and has at least one item.
            m_AddGroupBox.Visibility = ViewModel.AddItems != null && ViewModel.AddItems.Any() ? Visibility.Visible : Visibility.Collapsed;
            m_MergeGroupBox.Visibility = ViewModel.MergeItems != null && ViewModel.MergeItems.Any() ? Visibility.Visible : Visibility.Collapsed;
            m_DeleteGroupBox.Visibility = ViewModel.RemoveItems != null && ViewModel.RemoveItems.Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        private ObservableCollection<OpcItem> CreateHierarchyFromOpcItemName(IEnumerable<string> itemNames)
        {
            return new OpcItemHierarchyFromItemNamesProvider(itemNames).Provide();
        }

        /// <summary>
        /// This is teh actual items that need to be added to the DB.
        /// </summary>
        public IList<Dictionary<string, string>> AllSelectedItems
        {
            get
            {
                // These queries are deferred; each Contains call enumerates the tree's selection
                // again.
                var tmpAddItems = m_AddItemsTreeView.SelectedItems.Select(p => p.ItemName);
                var tmpMergeItems = m_MergeItemsTreeView.SelectedItems.Select(p => p.ItemName);
                IList<Dictionary<string, string>> resultAddItems = new List<Dictionary<string, string>>();
                // A row is kept if its tag name is selected in either tree, whatever its action; a
                // row under Merge named "A" is still kept when only an Add row named "A" stays
                // selected.
                foreach (var item in ImportedProperties)
                {
                    foreach (var dictionary in item.Value)
                    {
                        if ((tmpAddItems.Contains(dictionary["originalTagName"])) || (tmpMergeItems.Contains(dictionary["originalTagName"])))
                            resultAddItems.Add(dictionary);   
                    }
                }

                return resultAddItems;
            }
        }

        /// <summary>
        /// This is the actual items that need to be deleted from the DB.
        /// </summary>
        public IEnumerable<string> AllItemsToDelete
        {
            // As an iterator, this reads the selection only when enumerated; selected names with
            // no entry in the delete map yield nothing.
            get
            {
                // itemsToDelete - key = opc item name; value = group id
                foreach (string itemName in m_RemoveItemsTreeView.SelectedItems.Select(p => p.ItemName))
                {
                    string groupId;
                    if (itemsToDelete.TryGetValue(itemName, out groupId))
                        yield return groupId;
                }
            }
        }

        private VerifyImportItemsDialogViewModel ViewModel
        {
            // The view model is looked up again on every access rather than cached.
            get { return GetViewModel<VerifyImportItemsDialogViewModel>(); }
        }

        public virtual void Dispose()
        {
            // Releases the three tree views created by InitializeComponent.
            this.m_AddItemsTreeView.Dispose();
            this.m_MergeItemsTreeView.Dispose();
            this.m_RemoveItemsTreeView.Dispose();
        }
    }
}
