using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Controls.TreeViews;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.ControllerManager.OpcUa
{
    /// <summary>
    /// The dialog in which the user checks the OPC UA server nodes to import: the tree of a
    /// <see cref="SimpleTreeViewViewModel"/>, OK and Cancel.
    /// </summary>
    public class OpcUaBrowseDialogWindow : Window
    {
        public OpcUaBrowseDialogWindow(SimpleTreeViewViewModel viewModel)
        {
            DataContext = viewModel;
            Width = 400;
            Height = 500;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var treeView = new TreeView { ItemsSource = viewModel.Items, ItemTemplate = CreateItemTemplate(), Margin = new Thickness(4) };
            var itemStyle = new Style(typeof(TreeViewItem));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding(nameof(ISimpleTreeViewItemsViewModel.IsExpanded)) { Mode = BindingMode.TwoWay }));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding(nameof(ISimpleTreeViewItemsViewModel.IsSelected)) { Mode = BindingMode.TwoWay }));
            treeView.ItemContainerStyle = itemStyle;

            var okButton = new System.Windows.Controls.Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new System.Windows.Controls.Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(treeView);
            Content = panel;
        }

        /// <summary>
        /// Each item: a check box bound to IsChecked and IsEnabled, and the item's name.
        /// </summary>
        private static HierarchicalDataTemplate CreateItemTemplate()
        {
            var checkBox = new FrameworkElementFactory(typeof(CheckBox));
            checkBox.SetBinding(ToggleButtonIsChecked, new Binding(nameof(ISimpleTreeViewItemsViewModel.IsChecked)) { Mode = BindingMode.TwoWay });
            checkBox.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(ISimpleTreeViewItemsViewModel.IsEnabled)));
            checkBox.SetBinding(ContentControl.ContentProperty, new Binding(nameof(ISimpleTreeViewItemsViewModel.Name)));

            return new HierarchicalDataTemplate
            {
                ItemsSource = new Binding(nameof(ISimpleTreeViewItemsViewModel.Children)),
                VisualTree = checkBox,
            };
        }

        private static DependencyProperty ToggleButtonIsChecked => System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;
    }
}
