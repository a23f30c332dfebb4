using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// The project explorer's tool window content, written in code: its
    /// <see cref="ProjectExplorerViewModel"/>'s function groups, each a header with a button per
    /// project item that runs the item's command.
    /// </summary>
    public class ProjectExplorerView : UserControl
    {
        public ProjectExplorerView()
        {
            this.DataContext = new ProjectExplorerViewModel();

            var item = new FrameworkElementFactory(typeof(Button));
            item.SetBinding(ContentControl.ContentProperty, new Binding(nameof(IProjectViewItem.Text)));
            item.SetBinding(Button.CommandProperty, new Binding(nameof(IProjectViewItem.Command)));
            item.SetValue(HorizontalContentAlignmentProperty, HorizontalAlignment.Left);

            var header = new FrameworkElementFactory(typeof(TextBlock));
            header.SetBinding(TextBlock.TextProperty, new Binding(nameof(IProjectGroupItem.DisplayName)));
            header.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            header.SetValue(MarginProperty, new Thickness(0, 6, 0, 2));
            var items = new FrameworkElementFactory(typeof(ItemsControl));
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(IProjectGroupItem.Items)));
            items.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = item });
            var group = new FrameworkElementFactory(typeof(StackPanel));
            group.SetBinding(VisibilityProperty, new Binding(nameof(IProjectGroupItem.IsVisible)) { Converter = new BooleanToVisibilityConverter() });
            group.AppendChild(header);
            group.AppendChild(items);

            var groups = new ItemsControl { ItemTemplate = new DataTemplate { VisualTree = group } };
            groups.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ProjectExplorerViewModel.FunctionGroups)));
            this.Content = new ScrollViewer { Content = groups, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        }
    }
}
