namespace TransferGUI.ViewModels.Dialogs
{
    /// <summary>
    /// A dialog of the transfer window: a page that the dialog container shows over the current page.
    /// </summary>
    internal abstract class DialogViewModel : PageViewModel
    {
    }
}
