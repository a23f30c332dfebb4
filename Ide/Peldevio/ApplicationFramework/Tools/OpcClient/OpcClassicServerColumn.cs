using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The tag grid's column of an OPC Classic server controller; it shows the controller's range
    /// like any controller column.
    /// </summary>
    public class OpcClassicServerColumn : ControllerColumn
    {
        public OpcClassicServerColumn(GridBand ownerBand, RepositoryItem columnEdit) : base(ownerBand, columnEdit)
        {
        }
    }
}
