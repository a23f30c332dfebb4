using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.BandedGrid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The tag grid's column of an OPC UA server controller: its Tag holds the controller, which
    /// the OPC UA name resolution reads to know which server a column's tags come from.
    /// </summary>
    public class OpcUaServerColumn : ControllerColumn
    {
        public OpcUaServerColumn(GridBand ownerBand, RepositoryItem columnEdit, IDataSourceContainer controller) : base(ownerBand, columnEdit)
        {
            Tag = controller;
        }
    }
}
