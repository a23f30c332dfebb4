using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.BackupProject
{
    /// <summary>
    /// The question whether to go on with a change the project cannot undo: the texts of a
    /// <see cref="BackupProjectDialogViewModel"/>, its visible conversion notifications, OK and Cancel.
    /// </summary>
    public class BackupProjectDialogView : Window
    {
        public BackupProjectDialogView(BackupProjectDialogViewModel viewModel)
        {
            DataContext = viewModel;
            Title = viewModel.DialogTitle;
            Width = 500;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            var texts = new StackPanel { Margin = new Thickness(8) };
            AddText(texts, viewModel.FilePath);
            AddText(texts, viewModel.InformationDescription);
            if (viewModel.ShowAdditionalInformation)
            {
                AddText(texts, viewModel.AdditionalInformationText);
            }

            foreach (var notification in (viewModel.ConversionNotifications ?? Enumerable.Empty<Interfaces.IConversionNotification>()).Where(n => n.IsVisible))
            {
                texts.Children.Add(new TextBlock { Text = notification.Title, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 8, 0, 0) });
                foreach (string line in notification.Notifications)
                {
                    AddText(texts, line);
                }
            }

            AddText(texts, viewModel.ProjectBackupRecommendedDescription);

            var okButton = new System.Windows.Controls.Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            okButton.Click += (sender, e) => DialogResult = true;
            var cancelButton = new System.Windows.Controls.Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(new ScrollViewer { Content = texts, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, MaxHeight = 500 });
            Content = panel;
        }

        private static void AddText(Panel panel, string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 4, 0, 0) });
            }
        }
    }
}
