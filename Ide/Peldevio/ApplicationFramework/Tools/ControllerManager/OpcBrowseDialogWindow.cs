using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Opc;
using Opc.Da;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Server = Opc.Da.Server;

namespace Peldevio.ApplicationFramework.Tools.ControllerManager
{
    /// <summary>
    /// The OPC DA browse dialog: lists the items of the server the filter names ("host|server")
    /// and hands back the chosen ones with their data types. Laid out in code.
    /// </summary>
    public class OpcBrowseDialogWindow : Window
    {
        private readonly string itemFilter;
        private readonly ListBox itemList;
        private IList<IOpcItem> selectedItemNames = new IOpcItem[0];

        public OpcBrowseDialogWindow(string itemFilter)
        {
            this.itemFilter = itemFilter;
            Title = TextsIde.OpcBrowseDialog_WindowTitle;
            Width = 400;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            itemList = new ListBox { SelectionMode = SelectionMode.Single, DisplayMemberPath = "ItemName" };
            var okButton = new Button { Content = TextsIde.OpcBrowseDialog_OKButton, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            var cancelButton = new Button { Content = TextsIde.OpcBrowseDialog_CancelButton, IsCancel = true, MinWidth = 75 };
            okButton.Click += OnOkClick;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(itemList);
            Content = root;
            Loaded += (sender, e) => LoadItems();
        }

        /// <summary>Whether more than one item may be chosen.</summary>
        public bool MultiSelect
        {
            get { return itemList.SelectionMode != SelectionMode.Single; }
            set { itemList.SelectionMode = value ? SelectionMode.Extended : SelectionMode.Single; }
        }

        /// <summary>The items chosen when the dialog closed with OK; empty otherwise.</summary>
        public IList<IOpcItem> SelectedItemNames
        {
            get { return selectedItemNames; }
        }

        private Server server;

        private void LoadItems()
        {
            string[] parts = itemFilter.Split('|');
            try
            {
                server = new Server(new OpcCom.Factory(), new URL(UrlScheme.DA + "://" + parts[0] + "/" + (parts.Length > 1 ? parts[1] : string.Empty)));
                server.Connect();
                BrowsePosition position;
                itemList.ItemsSource = server.Browse(null, new BrowseFilters(), out position).Where(element => element.IsItem).ToList();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(this, string.Format(TextsIde.UnableToBrowseOpcServerErrorMessage, ex.Message), Title, MessageBoxButton.OK, MessageBoxImage.Error);
                DialogResult = false;
            }
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            BrowseElement[] chosen = itemList.SelectedItems.Cast<BrowseElement>().ToArray();
            ItemIdentifier[] identifiers = chosen.Select(element => new ItemIdentifier(element.ItemName)).ToArray();
            ItemPropertyCollection[] properties = server.GetProperties(identifiers, new[] { Property.DATATYPE }, true);
            selectedItemNames = chosen.Select((element, index) => (IOpcItem)new OpcItem(element.ItemName, DataTypeOf(properties[index]))).ToList();
            DialogResult = true;
        }

        private static BEDATATYPE DataTypeOf(ItemPropertyCollection properties)
        {
            Type type = properties.Count > 0 ? properties[0].Value as Type : null;
            return type == null ? BEDATATYPE.DEFAULT : BEDATATYPEConverter.ConvertFromType(type);
        }

        private sealed class OpcItem : IOpcItem
        {
            public OpcItem(string name, BEDATATYPE type)
            {
                Name = name;
                Type = type;
            }

            public string Name { get; private set; }

            public BEDATATYPE Type { get; private set; }
        }
    }
}
