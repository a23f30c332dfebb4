using System.Windows.Controls;
using System.Windows.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    /// <summary>
    /// The dialog's content, written in code: its view model among its resources (where
    /// GetViewModel looks) and the list of screen groups to pick from; the dialog template adds
    /// the OK and Cancel buttons.
    /// </summary>
    public partial class SelectScreenGroupDialog
    {
        private void InitializeComponent()
        {
            var viewModel = new SelectScreenGroupDialogWindowViewModel();
            this.Resources.Add(nameof(SelectScreenGroupDialogWindowViewModel), viewModel);
            this.DataContext = viewModel;
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

            var groups = new ListBox { MinWidth = 250, MinHeight = 150, DisplayMemberPath = nameof(ScreenGroupProjectItem.Name) };
            groups.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(SelectScreenGroupDialogWindowViewModel.ScreenGroups)));
            groups.SetBinding(ListBox.SelectedItemProperty, new Binding(nameof(SelectScreenGroupDialogWindowViewModel.SelectedGroup)) { Mode = BindingMode.TwoWay });
            this.Content = groups;
        }
    }
}
