/*
 * WPF dialog that lets the user pick items from imported property sets. Each set is a dictionary
 * that must hold a "PlcItemName" entry, and those names are turned into a tree that allows
 * multiple selection. SelectedItems maps the tree's selected names back to the matching
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Dialogs;


namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// SelectImportItemsDialog.xaml 的互動邏輯
    /// </summary>
    public partial class SelectImportItemsDialog : DialogWindow, IDisposable
    {
        IList<Dictionary<String, String>> _importedProperties = null;

        public SelectImportItemsDialog()
        {
            InitializeComponent();

            m_OpcItemsTreeView.MultiSelect = true;
            this.MakeMainWindowOwner();
        }

        public IList<Dictionary<String, String>> ImportedProperties
        {
            get { return _importedProperties; }
            set
            {
                // A null assignment is ignored, and the previous list and tree are kept.
                if (value == null)
                    return;

                _importedProperties = value;

                var itemNames = _importedProperties.Select(o => o["PlcItemName"]);
                m_OpcItemsTreeView.OpcItems = new OpcItemHierarchyFromItemNamesProvider(itemNames).Provide();
            }
        }

        public IList<Dictionary<String, String>> SelectedItems
        {
            get
            {
                var selectedItemsName = m_OpcItemsTreeView.SelectedItems.Select(o => o.ItemName);
                IList<Dictionary<String, String>> selectedItemsProperty = new List<Dictionary<String, String>>();

                // Results follow the order of ImportedProperties, not the order of selection.
                // Every set whose name is selected is returned, including sets that share a name.
                foreach (var property in this.ImportedProperties)
                {
                    if (selectedItemsName.Contains(property["PlcItemName"]))
                        selectedItemsProperty.Add(property);
                }

                return selectedItemsProperty;
            }
        }

        public virtual void Dispose()
        {
            m_OpcItemsTreeView.Dispose();
        }

        /// <summary>
        /// Forwards to the public virtual Dispose, so an override in a subclass also runs for
        /// callers that go through IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose();
        }
    }
}
