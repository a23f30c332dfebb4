using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Asks for the file a project backup is written to and the password it is encrypted with.
    /// OK closes it with true, Cancel with false.
    /// </summary>
    public class BackupProjectDialogWindow : Window
    {
        private readonly PasswordBox passwordBox = new PasswordBox { Margin = new Thickness(0, 4, 0, 0) };

        public BackupProjectDialogWindow()
        {
            this.DataContext = new BackupProjectDialogWindowViewModel();
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var fileBox = new TextBox { MinWidth = 300 };
            fileBox.SetBinding(TextBox.TextProperty, new Binding(nameof(BackupProjectDialogWindowViewModel.ZipFilePath)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(fileBox);
            panel.Children.Add(this.passwordBox);
            var okButton = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 8, 8, 0) };
            okButton.Click += (sender, e) => this.DialogResult = true;
            var cancelButton = new Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(0, 8, 0, 0) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            panel.Children.Add(buttons);
            this.Content = panel;
        }

        public string SelectedFilePath
        {
            get { return ((BackupProjectDialogWindowViewModel)this.DataContext).ZipFilePath; }
        }

        public string Password
        {
            get { return this.passwordBox.Password; }
        }
    }

    /// <summary>
    /// The backup file the dialog shows and edits.
    /// </summary>
    public class BackupProjectDialogWindowViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string zipFilePath;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ZipFilePath
        {
            get { return this.zipFilePath; }
            set
            {
                this.zipFilePath = value;
                this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.ZipFilePath)));
            }
        }
    }
}
