using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Asks for a new name: shows the old name and the description, and edits the view model's
    /// NewName. OK closes with true, Cancel with false.
    /// </summary>
    public class RenameDialogView : Window
    {
        public RenameDialogView(RenameDialogViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.Title = viewModel.DialogTitle;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var nameBox = new TextBox { MinWidth = 250, Margin = new Thickness(0, 4, 0, 8) };
            nameBox.SetBinding(TextBox.TextProperty, new Binding(nameof(RenameDialogViewModel.NewName)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var okButton = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            okButton.Click += (sender, e) => this.DialogResult = true;
            var cancelButton = new Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = viewModel.InformationDescription, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 });
            panel.Children.Add(new TextBlock { Text = viewModel.OldName, Margin = new Thickness(0, 8, 0, 0) });
            panel.Children.Add(nameBox);
            panel.Children.Add(buttons);
            this.Content = panel;
            this.Loaded += (sender, e) => { nameBox.Focus(); nameBox.SelectAll(); };
        }
    }
}
