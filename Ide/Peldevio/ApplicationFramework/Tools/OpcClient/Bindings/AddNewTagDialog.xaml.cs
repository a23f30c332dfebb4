namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    using System.Windows;
    using Texts = Peldevio.ApplicationFramework.Resources.Texts.TextsIde;

    /// <summary>
    /// Asks for the name of a tag to add from a binding drop-down; OK adds it, and the dialog
    /// closes only once the tag exists.
    /// </summary>
    public partial class AddNewTagDialog : Window
    {
        public AddNewTagDialog(string name)
        {
            this.InitializeComponent();
            this.Title = Texts.AddTagButtonText;
            this.ViewModel = new AddNewTagViewModel(name);
            this.DataContext = this.ViewModel;
        }

        public AddNewTagViewModel ViewModel { get; }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel.AddTag())
            {
                this.DialogResult = true;
            }
        }
    }
}
