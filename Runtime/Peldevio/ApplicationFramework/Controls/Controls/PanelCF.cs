/*
 * Panel that skips background painting, because the override does not call the base.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class PanelCF : Panel
    {
        #region Overrides of Control

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        #endregion
    }
}
