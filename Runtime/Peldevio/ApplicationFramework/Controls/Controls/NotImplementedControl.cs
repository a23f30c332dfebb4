/*
 * Shows one label inside a user control; construction loads the label's text and layout, and the
 * control's own settings, from the control's resources.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Placeholder whose label text and layout come from the control's resources.
    /// </summary>
    public class NotImplementedControl : UserControl
    {
        private IContainer components = null;
        private System.Windows.Forms.Label m_Label;

    
        public NotImplementedControl()
        {
            this.InitializeComponent();
        }

     
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when disposing explicitly.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        #region [VS Component Code]
        /// <summary>
        /// Layout is suspended while the label is configured and added, then resumed without
        /// forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NotImplementedControl));
            this.m_Label = new System.Windows.Forms.Label();
            base.SuspendLayout();

           
            resources.ApplyResources(this.m_Label, "m_Label");
            this.m_Label.Name = "m_Label";

          
            base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;          
            base.Controls.Add(this.m_Label);
            base.Name = "NotImplementedControl";         
            resources.ApplyResources(this, "$this");          
            base.ResumeLayout(false);
        }
        #endregion
    }
}
