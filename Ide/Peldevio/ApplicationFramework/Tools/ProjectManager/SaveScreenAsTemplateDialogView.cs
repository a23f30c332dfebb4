using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Asks for the name a screen is saved under as a template; it edits the
    /// <see cref="SaveScreenAsTemplateDialogViewModel"/> set as its DataContext. OK closes it with
    /// true, Cancel with false.
    /// </summary>
    public class SaveScreenAsTemplateDialogView : Window
    {
        public SaveScreenAsTemplateDialogView()
        {
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var nameBox = new TextBox { MinWidth = 300 };
            nameBox.SetBinding(TextBox.TextProperty, new Binding(nameof(SaveScreenAsTemplateDialogViewModel.ScreenTemplateName)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(nameBox);
            var okButton = new Button { Content = TextsIde.OK, IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 8, 8, 0) };
            okButton.Click += (sender, e) => this.DialogResult = true;
            var cancelButton = new Button { Content = TextsIde.Cancel, IsCancel = true, MinWidth = 75, Margin = new Thickness(0, 8, 0, 0) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);
            panel.Children.Add(buttons);
            this.Content = panel;
        }
    }

    /// <summary>
    /// The template name the save-as-template dialog shows and edits.
    /// </summary>
    public class SaveScreenAsTemplateDialogViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string screenTemplateName;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public string ScreenTemplateName
        {
            get { return this.screenTemplateName; }
            set
            {
                this.screenTemplateName = value;
                this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(this.ScreenTemplateName)));
            }
        }
    }
}
