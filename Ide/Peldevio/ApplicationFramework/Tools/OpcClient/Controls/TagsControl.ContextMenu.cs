using DevExpress.XtraBars;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class TagsControl
    {
        // The check items that show or hide the scaling, data exchange and others bands.
        private BarCheckItem scalingColumnsMenuItem;
        private BarCheckItem dataExchangeColumnsMenuItem;
        private BarCheckItem othersColumnsMenuItem;

        /// <summary>
        /// Creates the band check items; UpdateGridBand binds each to its band's visibility.
        /// </summary>
        private void InitializeContextMenu()
        {
            scalingColumnsMenuItem = new BarCheckItem { Name = nameof(scalingColumnsMenuItem), Caption = nameof(scalingColumnsMenuItem) };
            dataExchangeColumnsMenuItem = new BarCheckItem { Name = nameof(dataExchangeColumnsMenuItem), Caption = nameof(dataExchangeColumnsMenuItem) };
            othersColumnsMenuItem = new BarCheckItem { Name = nameof(othersColumnsMenuItem), Caption = nameof(othersColumnsMenuItem) };

            UpdateGridBand();
        }
    }
}
