namespace Peldevio.ApplicationFramework.Controls.DataGrids
{
    using System.Windows.Forms;

    /// <summary>
    /// Custom <see cref="DataGridTextBoxColumn"/> in Peldevio
    /// </summary>
    public class CustomDataGridTextBoxColumn : DataGridTextBoxColumn
    {
    }
}
