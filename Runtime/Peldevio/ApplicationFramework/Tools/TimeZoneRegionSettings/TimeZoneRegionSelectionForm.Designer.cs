using System.ComponentModel;
using Peldevio.ApplicationFramework.Controls.Runtime;

namespace Peldevio.ApplicationFramework.Tools.TimeZoneRegionSettings
{
    partial class TimeZoneRegionSelectionForm : FormBase
    {
        private IContainer components;
        private System.Windows.Forms.Label lb_selectSome;
        private System.Windows.Forms.Button bn_ok;
        private System.Windows.Forms.Button bn_cancel;
        private System.Windows.Forms.ComboBox cb_displayLanguage;
        private System.Windows.Forms.Label bn_dateAndTimeLink;
        private System.Windows.Forms.Label lb_restartTo;
        private System.Windows.Forms.ComboBox cb_timeZone;
        private System.Windows.Forms.Label lb_timezone;
        private System.Windows.Forms.CheckBox cb_AdjustForDaylightSaving;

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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TimeZoneRegionSelectionForm));
            this.lb_selectSome = new System.Windows.Forms.Label();
            this.bn_cancel = new System.Windows.Forms.Button();
            this.bn_ok = new System.Windows.Forms.Button();
            this.cb_displayLanguage = new Peldevio.ApplicationFramework.Controls.Controls.CustomComboBox();
            this.bn_dateAndTimeLink = new System.Windows.Forms.Label();
            this.lb_restartTo = new System.Windows.Forms.Label();
            this.cb_timeZone = new Peldevio.ApplicationFramework.Controls.Controls.CustomComboBox();
            this.lb_timezone = new System.Windows.Forms.Label();
            this.cb_AdjustForDaylightSaving = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lb_selectSome
            // 
            resources.ApplyResources(this.lb_selectSome, "lb_selectSome");
            this.lb_selectSome.Name = "lb_selectSome";
            // 
            // bn_cancel
            // 
            resources.ApplyResources(this.bn_cancel, "bn_cancel");
            this.bn_cancel.Name = "bn_cancel";
            this.bn_cancel.Click += new System.EventHandler(this.bnCancel_Click);
            // 
            // bn_ok
            // 
            resources.ApplyResources(this.bn_ok, "bn_ok");
            this.bn_ok.Name = "bn_ok";
            this.bn_ok.Click += new System.EventHandler(this.bnOk_Click);
            // 
            // cb_displayLanguage
            // 
            this.cb_displayLanguage.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_displayLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_displayLanguage, "cb_displayLanguage");
            this.cb_displayLanguage.Name = "cb_displayLanguage";
            this.cb_displayLanguage.SelectedIndexChanged += new System.EventHandler(this.cb_displayLanguage_SelectedIndexChanged);
            this.cb_displayLanguage.ItemHeight = 40;
            // 
            // bn_dateAndTimeLink
            // 
            resources.ApplyResources(this.bn_dateAndTimeLink, "bn_dateAndTimeLink");
            this.bn_dateAndTimeLink.ForeColor = System.Drawing.SystemColors.Highlight;
            this.bn_dateAndTimeLink.Name = "bn_dateAndTimeLink";
            this.bn_dateAndTimeLink.Click += new System.EventHandler(this.bnSystemOptions_Click);
            // 
            // lb_restartTo
            // 
            resources.ApplyResources(this.lb_restartTo, "lb_restartTo");
            this.lb_restartTo.Name = "lb_restartTo";
            // 
            // cb_timeZone
            // 
            this.cb_timeZone.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cb_timeZone.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cb_timeZone, "cb_timeZone");
            this.cb_timeZone.Name = "cb_timeZone";
            this.cb_timeZone.SelectedIndexChanged += new System.EventHandler(this.cb_timeZone_SelectedIndexChanged);
            this.cb_timeZone.ItemHeight = 40;
            // 
            // lb_timezone
            // 
            resources.ApplyResources(this.lb_timezone, "lb_timezone");
            this.lb_timezone.Name = "lb_timezone";
            // 
            // cb_AdjustForDaylightSaving
            // 
            resources.ApplyResources(this.cb_AdjustForDaylightSaving, "cb_AdjustForDaylightSaving");
            this.cb_AdjustForDaylightSaving.Name = "cb_AdjustForDaylightSaving";
            this.cb_AdjustForDaylightSaving.UseVisualStyleBackColor = true;
            // 
            // TimeZoneRegionSelectionForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cb_AdjustForDaylightSaving);
            this.Controls.Add(this.cb_timeZone);
            this.Controls.Add(this.lb_timezone);
            this.Controls.Add(this.bn_dateAndTimeLink);
            this.Controls.Add(this.lb_restartTo);
            this.Controls.Add(this.cb_displayLanguage);
            this.Controls.Add(this.lb_selectSome);
            this.Controls.Add(this.bn_cancel);
            this.Controls.Add(this.bn_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RegionSelectionForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
