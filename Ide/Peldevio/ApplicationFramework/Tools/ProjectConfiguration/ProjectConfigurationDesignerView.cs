/*
 * Provides the designer surface control for the project configuration editor. The constructor runs
 * InitializeComponent, which sets size, name and font-based scaling between SuspendLayout and
 * ResumeLayout, and Dispose releases the components container when one exists.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    public class  ProjectConfigurationDesignerView :CaptionDesignerViewBase
    {
        private IContainer components;
        public ProjectConfigurationDesignerView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            

            Size = new System.Drawing.Size(758, 1288);
            Name = "ProjectsConfigurationDesignerView";
            AutoScaleMode = AutoScaleMode.Font;
            AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            ResumeLayout(false);
        }
    }
}
