using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Asks where a compressed project is expanded to and for its password. The caller sets the
    /// file, an error to show and the previous choices, and reads the folder and password back.
    /// </summary>
    public class ExpandCompressedProjectDialogWindow : Window
    {
        private readonly TextBlock fileText = new TextBlock();
        private readonly TextBlock errorText = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };
        private readonly TextBox folderBox = new TextBox { MinWidth = 300, Margin = new Thickness(0, 4, 0, 4) };
        private readonly PasswordBox passwordBox = new PasswordBox { Margin = new Thickness(0, 4, 0, 8) };

        public ExpandCompressedProjectDialogWindow()
        {
            this.Title = TextsIde.ExpandCompressedProjectDialogWindow_Title;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var okButton = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            okButton.Click += (sender, e) => this.DialogResult = true;
            var cancelButton = new Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(this.fileText);
            panel.Children.Add(this.errorText);
            panel.Children.Add(this.folderBox);
            panel.Children.Add(this.passwordBox);
            panel.Children.Add(buttons);
            this.Content = panel;
        }

        public string CompressedProjectFilePath
        {
            get { return this.fileText.Text; }
            set { this.fileText.Text = value; }
        }

        public string ErrorMessage
        {
            get { return this.errorText.Text; }
            set { this.errorText.Text = value; }
        }

        public string SelectedFolderPath
        {
            get { return this.folderBox.Text; }
            set { this.folderBox.Text = value; }
        }

        public string Password
        {
            get { return this.passwordBox.Password; }
            set { this.passwordBox.Password = value; }
        }
    }
}
