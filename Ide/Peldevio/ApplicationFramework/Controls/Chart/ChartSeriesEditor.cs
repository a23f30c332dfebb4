/*
 * Supplies the property-grid editor for chart series: the inherited settings-dialog editor hosts a
 * chart series settings container.
 */
using Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors;
using Peldevio.ApplicationFramework.Controls.Chart.Views;
using System.Windows.Controls.WpfPropertyGrid;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Chart
{
    /// <summary>
    /// Class represents editor for chart series.
    /// </summary>
    public class ChartSeriesEditor : SettingsDialogEditor
    {
        /// <inheritdoc />
        protected override Control GetHostedControl(PropertyItemValue propertyValue)
        {
            // A new container is built on each call, and the given property value is not used to
            // build it.
            return new ChartSeriesSettingsContainer();
        }
    }
}
