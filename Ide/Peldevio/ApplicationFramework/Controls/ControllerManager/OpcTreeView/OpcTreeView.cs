using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Controls.ControllerManager.OpcTreeView
{
    /// <summary>
    /// Shows a tree of a controller's OPC items. With MultiSelect each node has a check box and the
    /// checked items are selected; otherwise the selected node is, when it is an item.
    /// </summary>
    public class OpcTreeView : TreeView, IDisposable
    {
        private ObservableCollection<OpcItem> opcItems;
        private bool multiSelect;

        public OpcTreeView()
        {
            ItemTemplate = CreateItemTemplate(false);
        }

        public ObservableCollection<OpcItem> OpcItems
        {
            get { return opcItems; }
            set
            {
                opcItems = value;
                ItemsSource = value;
            }
        }

        public bool MultiSelect
        {
            get { return multiSelect; }
            set
            {
                multiSelect = value;
                ItemTemplate = CreateItemTemplate(value);
            }
        }

        /// <summary>
        /// The items (nodes with an item name) that are selected, top to bottom.
        /// </summary>
        public IEnumerable<OpcItem> SelectedItems
        {
            get
            {
                if (!multiSelect)
                {
                    var selected = SelectedItem as OpcItem;
                    return selected != null && selected.ItemName != null ? new[] { selected } : new OpcItem[0];
                }
                return AllItems(opcItems).Where(item => item.IsChecked && item.ItemName != null).ToList();
            }
        }

        public void SelectAll()
        {
            if (opcItems == null)
                return;
            foreach (OpcItem item in opcItems)
                item.IsChecked = true;
        }

        public void Dispose()
        {
            ItemsSource = null;
            opcItems = null;
        }

        private static IEnumerable<OpcItem> AllItems(IEnumerable<OpcItem> items)
        {
            if (items == null)
                yield break;
            foreach (OpcItem item in items)
            {
                yield return item;
                foreach (OpcItem child in AllItems(item.Children))
                    yield return child;
            }
        }

        private static HierarchicalDataTemplate CreateItemTemplate(bool withCheckBox)
        {
            FrameworkElementFactory element;
            if (withCheckBox)
            {
                element = new FrameworkElementFactory(typeof(CheckBox));
                element.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
                element.SetBinding(ContentControl.ContentProperty, new Binding("Name"));
            }
            else
            {
                element = new FrameworkElementFactory(typeof(TextBlock));
                element.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            }

            return new HierarchicalDataTemplate
            {
                ItemsSource = new Binding("Children"),
                VisualTree = element,
            };
        }
    }
}
