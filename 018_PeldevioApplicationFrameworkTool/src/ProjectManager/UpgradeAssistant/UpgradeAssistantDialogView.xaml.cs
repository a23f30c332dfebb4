namespace Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant
{
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Represents the view class for the UpgradeAssistantDialog.
    /// </summary>
    public sealed partial class UpgradeAssistantDialogView : Window
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeAssistantDialogView"/> class.
        /// </summary>
        internal UpgradeAssistantDialogView()
        {
            this.InitializeComponent();
            // Ownership is taken from the active window at construction, before the dialog is
            // shown.
            this.MakeActiveWindowOwner();
            this.PreviewKeyDown += this.OnPreviewKeyDown;
        }

        #endregion
        #region Methods

        private void OnMouseDown(object sender, MouseButtonEventArgs args)
        {
            if (args.ChangedButton == MouseButton.Left)
            {
                // Only the left button starts a drag; DragMove requires the button to still be
                // pressed, which holds inside its mouse-down handler.
                this.DragMove();
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape does not close the window directly; it sets IsClosed on the view model, and
            // nothing happens when the data context is of another type.
            if (e.Key == Key.Escape)
            {
                UpgradeAssistantDialogViewModel pd = this.DataContext as UpgradeAssistantDialogViewModel;
                if (pd != null)
                {
                    pd.IsClosed = true;
                }
            }
        }
        #endregion
    }
}
