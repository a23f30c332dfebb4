using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.License
{
    /// <summary>
    /// Defines the <see cref="InfoLicenseFormCF" /> class
    /// </summary>
    public class InfoLicenseFormCF : FormBase
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Label labelErrorMessasge;
        /// <summary>
        /// Defines the autoCloseTimer
        /// </summary>
        private System.Windows.Forms.Timer autoCloseTimer;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoLicenseFormCF"/> class.
        /// </summary>
        public InfoLicenseFormCF()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoLicenseFormCF"/> class.
        /// </summary>
        /// <param name="message">The message<see cref="string"/></param>
        public InfoLicenseFormCF(string message)
        {
            this.InitializeComponent();
            Text = TextsCF.LicenseInfo.GetTranslation();
            labelErrorMessasge.Text = message;
        }

        /// <summary>
        /// The OnButtonOkClicked
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnButtonOkClicked(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The OnAutoCloseTimerTick
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/></param>
        /// <param name="e">The e<see cref="EventArgs"/></param>
        private void OnAutoCloseTimerTick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Initializes the Layout of the Element 
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoLicenseFormCF));
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelErrorMessasge = new System.Windows.Forms.Label();
            this.autoCloseTimer = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.OnButtonOkClicked);
            // 
            // labelErrorMessasge
            // 
            resources.ApplyResources(this.labelErrorMessasge, "labelErrorMessasge");
            this.labelErrorMessasge.Name = "labelErrorMessasge";
            // 
            // autoCloseTimer
            // 
            this.autoCloseTimer.Enabled = true;
            this.autoCloseTimer.Interval = 10000;
            this.autoCloseTimer.Tick += new EventHandler(this.OnAutoCloseTimerTick);
            // 
            // InfoLicenseFormCF
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelErrorMessasge);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoLicenseFormCF";
            this.ResumeLayout(false);
        }

        #endregion Vom Windows Form-Designer generierter Code
    }
}
