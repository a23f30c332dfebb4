using DevExpress.XtraGrid.Views.BandedGrid;

namespace Peldevio.ApplicationFramework.Controls.Grid
{
    /// <summary>A column of the IDE's grids.</summary>
    public class PeldevioGridColumn : BandedGridColumn
    {
        /// <summary>The full name of the type the column's values have, where the data source does not tell it (e.g. "System.String").</summary>
        public string CustomDataType { get; set; }
    }
}
