using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Tools.Build.ErrorListManager.ViewModels;

namespace Peldevio.ApplicationFramework.Tools.Build.ErrorListManager
{
    /// <summary>
    /// The error list's tool window content, written in code: one row per entry of its
    /// <see cref="ErrorListViewModel"/> (severity, number, text, file); the selected row is the
    /// view model's, and a double click runs its item selected command.
    /// </summary>
    public class ErrorListView : UserControl
    {
        public ErrorListView(ErrorListViewModel viewModel)
        {
            this.DataContext = viewModel;

            var columns = new GridView();
            foreach (var member in new[] { "Severity", "ErrorNumber", "Text", "FilePath" })
            {
                columns.Columns.Add(new GridViewColumn { Header = member, DisplayMemberBinding = new Binding("ErrorListItem." + member) });
            }

            var list = new ListView { View = columns };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ErrorListViewModel.Items)));
            list.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(ErrorListViewModel.SelectedItem)) { Mode = BindingMode.TwoWay });
            list.InputBindings.Add(new MouseBinding(viewModel.ItemSelectedCommand, new MouseGesture(MouseAction.LeftDoubleClick)));
            this.Content = list;
        }
    }
}
