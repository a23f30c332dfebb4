namespace Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views
{
    /// <summary>
    /// Configuration dialog of the database (and recipe) import actions.
    /// </summary>
    public class DatabaseImportActionDialog : DatabaseActionDialog
    {
        public DatabaseImportActionDialog() : base(false)
        {
            Title = "DatabaseImportActionDialog";
        }
    }
}
