using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Base;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    // Class for our column that needs custom painting to handle the empty space underneath the text that represents the controller group
    public abstract class ControllerColumnBase : BandedGridColumn, IColumnSupportingCustomCellDraw
    {
        /// <summary>
        /// Binds the column to its band and editor at construction, before it is added to the grid.
        /// </summary>
        public ControllerColumnBase(GridBand ownerBand, RepositoryItem columnEdit)
        {
            this.OwnerBand = ownerBand;
            this.ColumnEdit = columnEdit;
        }

        protected virtual void Draw(object row, RowCellCustomDrawEventArgs drawEventArgs)
        {
            // Does nothing by default; derived columns override this to paint the cell.
            return;
        }

        /// <summary>
        /// The explicit interface member forwards to the virtual method so subclasses override one
        /// place.
        /// </summary>
        void IColumnSupportingCustomCellDraw.Draw(object row, RowCellCustomDrawEventArgs drawEventArgs)
        {
            this.Draw(row, drawEventArgs);
        }       
    }
}
