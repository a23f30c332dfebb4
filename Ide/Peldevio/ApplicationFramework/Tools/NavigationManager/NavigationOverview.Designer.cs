using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram.Controls;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    /// <summary>
    /// The overview window for the NavigationOverview
    /// </summary>
    public partial class NavigationOverview
    {
        #region Fields

        /// <summary>
        /// The components of the control.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The overview control
        /// </summary>
        private OverviewControl overviewControl;
        #endregion

        #region Operations

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">The disposing flag</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                HelpRequested -= NavigationOverview_HelpRequested;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NavigationOverview));
            overviewControl = new OverviewControl();
            SuspendLayout();
            // 
            // overviewControl
            // 
            overviewControl.BackColor = SystemColors.Control;
            resources.ApplyResources(overviewControl, "overviewControl");
            overviewControl.ForeColor = Color.Red;
            overviewControl.Name = "overviewControl";
            // 
            // NavigationOverview
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(overviewControl);
            Name = "NavigationOverview";
            ResumeLayout(false);
        }
        #endregion
    }
}
