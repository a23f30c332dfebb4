/*
 * Dialog for editing the URL of controllers whose data source type is OPC UA client, built on a
 * shared settings-form base. The constructor builds the controls, applies localized resources and
 * centers the form. It then passes the combo box and the preselected name to
 * InitializeControllers, and ShouldControllerBeIncluded holds the type test. Choosing a controller
 * refreshes the URL box. Leaving the box writes its text back into the settings entry named by the
 * combo box. OK and Cancel close the dialog with the matching result.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class OpcUaClientSettingsForm : OpcClientSettingsFormBase
    {
        public OpcUaClientSettingsForm()
            : this(string.Empty)
        {
        }

        public OpcUaClientSettingsForm(string selectedController)
        {
            InitializeComponent();
            this.ApplyResourcesOnForm();
            this.CenterOnScreen();
            InitializeControllers(cboControllerList, selectedController);
        }

        protected override bool ShouldControllerBeIncluded(string controllerName)
        {
            return m_ControllerRunTimeSettings[controllerName].DataSourceType == DataSourceType.OpcUaClient;
        }

        protected override void UpdateControls()
        {
            // Without a current setting the URL box keeps whatever text it already has.
            if (CurrentControllerRunTimeSetting == null)
            {
                return;
            }

            txtUrl.Text = CurrentControllerRunTimeSetting.Url;
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            CloseDialog(DialogResult.OK);
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            CloseDialog(DialogResult.Cancel);
        }

        private void cboControllerList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateControls();
        }

        private void txtUrl_GotFocus(object sender, System.EventArgs e)
        {
            ShowFullKeyboard(RectangleToScreen(txtUrl.Bounds));
        }

        private void txtUrl_LostFocus(object sender, System.EventArgs e)
        {
            // The keyboard is hidden before the null check, so it also closes when no controller
            // is selected.
            HideKeyboard();

            if (CurrentControllerRunTimeSetting == null)
            {
                return;
            }

            // The write uses the combo box text as the key, not CurrentControllerRunTimeSetting,
            // so both must name the same controller or the URL lands on another entry.
            m_ControllerRunTimeSettings[cboControllerList.Text].Url = txtUrl.Text;
        }

        private void txtUrl_Validating(object sender, CancelEventArgs e)
        {
            // Cancelling Validating on an empty URL keeps focus in the box until some text is
            // entered.
            if (string.IsNullOrEmpty(txtUrl.Text))
            {
                e.Cancel = true;
            }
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OpcUaClientSettingsForm));
            this.btnOk = new System.Windows.Forms.Button();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.lblUrl = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblController = new System.Windows.Forms.Label();
            this.cboControllerList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            resources.ApplyResources(this.txtUrl, "txtUrl");
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.GotFocus += new System.EventHandler(this.txtUrl_GotFocus);
            this.txtUrl.LostFocus += new System.EventHandler(this.txtUrl_LostFocus);
            this.txtUrl.Validating += new System.ComponentModel.CancelEventHandler(this.txtUrl_Validating);
            this.txtUrl.Location = new Point(4, 68);
            this.txtUrl.Size = new Size(311, 24);
            resources.ApplyResources(this.lblUrl, "lblUrl");
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Location = new Point(1, 47);
            this.lblUrl.Size = new Size(313, 18);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            resources.ApplyResources(this.lblController, "lblController");
            this.lblController.Name = "lblController";
            this.lblController.Location = new Point(1, 0);
            this.lblController.Size = new Size(314, 18);
            this.cboControllerList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cboControllerList, "cboControllerList");
            this.cboControllerList.Name = "cboControllerList";
            this.cboControllerList.SelectedIndexChanged += new System.EventHandler(this.cboControllerList_SelectedIndexChanged);
            this.cboControllerList.Location = new Point(4, 21);
            this.cboControllerList.Size = new Size(311, 24);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.lblController);
            this.Controls.Add(this.lblUrl);
            this.Controls.Add(this.cboControllerList);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpcUaClientSettingsForm";
            this.ResumeLayout(false);
        }

        private Button btnOk;
        private System.ComponentModel.IContainer components;
        private Button btnCancel;
        private Label lblUrl;
        private System.Windows.Forms.TextBox txtUrl;
        private Label lblController;
        private ComboBox cboControllerList;
    }
}
