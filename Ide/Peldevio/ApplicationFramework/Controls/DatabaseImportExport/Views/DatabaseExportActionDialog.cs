namespace Peldevio.ApplicationFramework.Controls.DatabaseImportExport.Views
{
    /// <summary>
    /// Configuration dialog of the database (and recipe) export actions.
    /// </summary>
    public class DatabaseExportActionDialog : DatabaseActionDialog
    {
        public DatabaseExportActionDialog() : base(true)
        {
            Title = "DatabaseExportActionDialog";
        }
    }
}
