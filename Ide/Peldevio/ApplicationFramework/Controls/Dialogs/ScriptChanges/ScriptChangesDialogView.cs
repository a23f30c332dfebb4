using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.ScriptChanges
{
    /// <summary>
    /// The question whether to apply the listed script changes: the texts of a
    /// <see cref="ScriptChangesDialogViewModel"/>, the changes one per row, OK and Cancel.
    /// </summary>
    public class ScriptChangesDialogView : Window
    {
        public ScriptChangesDialogView(ScriptChangesDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Title = viewModel.DialogTitle;
            Width = 700;
            Height = 450;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var view = new GridView();
            view.Columns.Add(new GridViewColumn { Header = nameof(ScriptConversionInfo.Filename), DisplayMemberBinding = new System.Windows.Data.Binding(nameof(ScriptConversionInfo.Filename)) });
            view.Columns.Add(new GridViewColumn { Header = nameof(ScriptConversionInfo.Comment), DisplayMemberBinding = new System.Windows.Data.Binding(nameof(ScriptConversionInfo.Comment)) });
            view.Columns.Add(new GridViewColumn { Header = nameof(ScriptConversionInfo.Before), DisplayMemberBinding = new System.Windows.Data.Binding(nameof(ScriptConversionInfo.Before)) });
            view.Columns.Add(new GridViewColumn { Header = nameof(ScriptConversionInfo.After), DisplayMemberBinding = new System.Windows.Data.Binding(nameof(ScriptConversionInfo.After)) });
            var changes = new ListView { ItemsSource = viewModel.ScriptChangeInfos, View = view, Margin = new Thickness(8, 4, 8, 4) };

            var top = new StackPanel { Margin = new Thickness(8, 8, 8, 0) };
            top.Children.Add(new TextBlock { Text = viewModel.InformationDescription, TextWrapping = TextWrapping.Wrap });
            var question = new TextBlock { Text = viewModel.Question, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(8, 0, 8, 0) };

            var okButton = new System.Windows.Controls.Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new System.Windows.Controls.Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new DockPanel();
            DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(question, Dock.Bottom);
            panel.Children.Add(top);
            panel.Children.Add(buttons);
            panel.Children.Add(question);
            panel.Children.Add(changes);
            Content = panel;
        }
    }
}
