/*
 * Fills cells of a banded grid column with a "first -> last" summary of a row's data items whose
 * container name matches the column caption, then widens the column to fit that text.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class ControllerColumn : ControllerColumnBase
    {
        public ControllerColumn(GridBand ownerBand, RepositoryItem columnEdit) : base(ownerBand, columnEdit)
        {
        }

        protected override void Draw(object row, RowCellCustomDrawEventArgs drawEventArgs)
        {
            var globalDataItem = row as GlobalDataItem;
            if (globalDataItem == null) return;

            // Rows with exactly one sub item keep their default text; an empty sub-item list falls
            // through and returns below once no data items are found.
            if (globalDataItem.GlobalDataSubItems.Count == 1) return;

            var globalSubItems = globalDataItem.GlobalDataSubItems;

            // Items from all sub items are flattened in order, so First and Last are taken across
            // the whole row, not per sub item.
            var dataItems = globalSubItems.SelectMany(x => x.DataItems).Where(_ => _.DataSourceContainer.Name.Equals(Caption))
                .ToList();

            if (!dataItems.Any()) return;

            var fromDescription = dataItems.First().DisplayName;
            var toDescription = dataItems.Last().DisplayName;

            // Text is still built when only one name is empty, e.g. "Start -> " when the last name
            // is empty.
            if (string.IsNullOrEmpty(fromDescription) && string.IsNullOrEmpty(toDescription))
            {
                drawEventArgs.DisplayText = string.Empty;
                return;
            }

            drawEventArgs.DisplayText = string.Format("{0} -> {1}", fromDescription, toDescription);

            SetColumnWidth(drawEventArgs);
        }
        
        private void SetColumnWidth(RowCellCustomDrawEventArgs drawEventArgs)
        {
            var textSize = TextRenderer.MeasureText(drawEventArgs.DisplayText, drawEventArgs.Appearance.Font);
            // MinWidth only ever grows, so the column ends as wide as the widest text drawn so
            // far.
            if (textSize.Width > MinWidth)
                MinWidth = textSize.Width;
        }
    }
}
