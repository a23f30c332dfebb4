using DevExpress.XtraGrid.Views.Base;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Implemented by grid columns that draw their cells themselves.
    /// </summary>
    internal interface IColumnSupportingCustomCellDraw
    {
        /// <summary>
        /// Called from the grid's custom cell draw event; it may set e.Handled to suppress the
        /// default drawing.
        /// </summary>
        void Draw(object sender, RowCellCustomDrawEventArgs e);
    }
}
