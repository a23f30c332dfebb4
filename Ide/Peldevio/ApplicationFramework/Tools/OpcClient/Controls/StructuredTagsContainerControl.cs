/*
 * Hosts the WPF structured tags view inside a Windows Forms user control through the designer's
 * ElementHost, gives it its own view model, and disposes that view model along with the control.
 */
using Peldevio.ApplicationFramework.Tools.OpcClient.Controls;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public partial class StructuredTagsContainerControl : UserControl
    {
        private readonly StructuredTagsControlViewModel structuredTagsControlViewModel;

        public StructuredTagsContainerControl()
        {
            InitializeComponent();
            structuredTagsControlViewModel = new StructuredTagsControlViewModel();
            // The view binds to this view model, so the assignment must follow
            // InitializeComponent, which creates the hosted control.
            this.structuredTags.DataContext = structuredTagsControlViewModel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The binding is detached first, and then the view model's Dispose unsubscribes it
                // from the facade's change event.
                this.structuredTags.DataContext = null;
                structuredTagsControlViewModel.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
