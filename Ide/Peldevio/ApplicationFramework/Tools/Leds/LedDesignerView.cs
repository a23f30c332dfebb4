/*
 * Shows the designed LedManager as a grid of its LEDs, with a read-only Name column and an
 * editable data connection column, and passes the context menu of the embedded designer control to
 * the host.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
    public partial class LedDesignerView : ApplicationFramework.Controls.Designer.CaptionDesignerViewBase
    {
        private LedManager ledManager;

        public LedDesignerView()
        {
            this.InitializeComponent();
        }


        protected override void InitializeView()
        {
            base.InitializeView();

            // When the root component is not a LedManager, nothing is bound and the grid stays
            // empty.
            this.ledManager = this.DesignerHost.RootComponent as LedManager;
            if (this.ledManager != null)
            {
                this.DesignerBindingSource.DataSource = this.ledManager.Leds;
                this.ledManager.Name = this.DesignerHost.RootComponent.Site.Name;
                this.designerViewControl1.InitializeDataGridView(this.RootDesigner);

                // Rows cannot be added from the grid, and AllowNew is turned off on the binding
                // source before the grid is bound to it.
                this.DesignerBindingSource.AllowNew = false;
                this.peldevioGridControl1.DataSource = this.DesignerBindingSource;
                this.designerViewControl1.ShowDesignerTabControl = false;
            }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return this.designerViewControl1.ContextMenuStrip;
            }
        }
    }
}
