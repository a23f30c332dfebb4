namespace Peldevio.ApplicationFramework.Controls.DataGrids
{
    using System.Windows.Forms;

    /// <summary>
    /// Custom <see cref="DataGridTableStyle"/> in Peldevio
    /// </summary>
    public class CustomDataGridTableStyle : DataGridTableStyle
    {
    }
}
