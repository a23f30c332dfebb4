namespace Peldevio.ApplicationFramework.Controls.DataGrids
{
    using System.Windows.Forms;

    /// <summary>
    /// Custom <see cref="DataGrid"/> in Peldevio
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
    }
}
