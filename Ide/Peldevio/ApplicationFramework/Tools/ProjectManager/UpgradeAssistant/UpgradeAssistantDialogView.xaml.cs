namespace Peldevio.ApplicationFramework.Tools.ProjectManager.UpgradeAssistant
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;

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
            // The dialog makes its own view model, with its services from the container; the
            // upgrade assistant service reads it back from DataContext once the dialog closes.
            this.DataContext = new UpgradeAssistantDialogViewModel(
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                new Lazy<IUnsupportedFeaturesDetector>(ServiceContainerCF.GetService<IUnsupportedFeaturesDetector>),
                new Lazy<IDocumentIoHelper>(ServiceContainerCF.GetService<IDocumentIoHelper>));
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
