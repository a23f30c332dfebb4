/*
 * A Windows Forms designer view that sets only font-based scaling, a name and an initial size, and
 * disposes its components container when disposed.
 */
using System.Drawing;
using Peldevio.ApplicationFramework.Controls.Designer;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    public class StructuredTypesContainerDesignerView : DesignerViewBase
    {
        private System.ComponentModel.IContainer components;

        public StructuredTypesContainerDesignerView()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while these values are set, then resumed without forcing an
        /// immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // StructuredTypesContainerDesignerView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Name = "StructuredTypesContainerDesignerView";
            this.Size = new Size(767, 517);
            this.ResumeLayout(false);
        }
    }
}
