namespace Peldevio.ApplicationFramework.Controls.Dialogs
{
    /// <summary>
    /// The "more colours" picker of the user interface page: the system colour dialog
    /// (FullOpen, Color and ShowDialog(owner) are its own).
    /// </summary>
    public class MoreColorsDialog : System.Windows.Forms.ColorDialog
    {
    }
}
