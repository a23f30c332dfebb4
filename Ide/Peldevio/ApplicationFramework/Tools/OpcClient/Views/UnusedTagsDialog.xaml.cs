/*
 * Code-behind for the unused-tags dialog; ViewModel returns the dialog's view model as an
 * UnusedTagsViewModel through the DialogWindow base's GetViewModel helper.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient.Views
{
    using System.Windows;

    using Peldevio.ApplicationFramework.Common.Dialogs;
    using Peldevio.ApplicationFramework.Tools.OpcClient.ViewModels;

    public partial class UnusedTagsDialog : DialogWindow
    {
        public UnusedTagsDialog()
        {
            this.InitializeComponent();
        }

        public UnusedTagsViewModel ViewModel
        {
            get { return this.GetViewModel<UnusedTagsViewModel>(); }
        }
    }
}
