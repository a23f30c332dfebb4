/*
 * Hosts the WPF structured-types view inside a Windows Forms control through an ElementHost and
 * gives it a new view model as its data context. Disposing the control clears that binding and
 * then disposes the view model.
 */
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    public class StructuredTypesContainerControl : UserControl
    {
        private readonly StructuredTypesControlViewModel viewModel;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private StructuredTypesControl child;

        public StructuredTypesContainerControl()
        {
            // This must run first, because it creates child, which the next lines bind to.
            InitializeComponent();

            viewModel = new StructuredTypesControlViewModel();
            child.DataContext = viewModel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                // The data context is cleared before the view model is disposed, so the view stops
                // reading it before it detaches from the facade.
                child.DataContext = null;
                viewModel.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StructuredTypesContainerControl));
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.child = new Peldevio.ApplicationFramework.Tools.OpcClient.Controls.StructuredTypesControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            resources.ApplyResources(this.elementHost1, "elementHost1");
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Child = this.child;
            // 
            // UserControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UserControl1";
            this.Controls.Add(this.elementHost1);
            this.ResumeLayout(false);
        }
    }
}
