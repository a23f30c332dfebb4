using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Lets the user pick the system tags to add to the tag grid (its XAML is not in the
    /// repository, so it is written in code): the registered system tags, several at a time.
    /// </summary>
    public class SystemTagsDialog : Window
    {
        private readonly ListBox _list = new ListBox { SelectionMode = SelectionMode.Extended, DisplayMemberPath = nameof(ISystemTagInfo.DisplayName) };

        public SystemTagsDialog()
        {
            Title = TextsIde.TagsControlAddSystemTag;
            Width = 400;
            Height = 450;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _list.ItemsSource = ServiceContainerCF.GetService<ISystemTagServiceIde>().SystemTagInfos.ToList();

            var ok = new Button { Content = TextsIde.OK, IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            var cancel = new Button { Content = TextsIde.Cancel, IsCancel = true, Width = 80, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);

            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(_list);
            Content = root;
        }

        /// <summary>
        /// The system tags chosen in the list.
        /// </summary>
        public IEnumerable<ISystemTagInfo> SelectedSystemTags => _list.SelectedItems.OfType<ISystemTagInfo>().ToList();
    }
}
