using System;
using System.Globalization;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.OpcClient;
using Peldevio.ApplicationFramework.Interfaces;
using System.Net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// OpcClientSettingsForm
    /// </summary>
    public class OpcClientSettingsForm : OpcClientSettingsFormBase
    {
        private System.ComponentModel.IContainer components = null;
        private Button btnOk;
        private TextBox txtNode;
        private Label lblNode;
        private Label lblServerName;
        private Button btnCancel;
        private Label lblController;
        private TextBox cbxServerName;
        private ComboBox cbController;

        /// <summary>
        /// Initializes a new instance of the OpcClientSettingsForm class.
        /// </summary>
        public OpcClientSettingsForm()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the OpcClientSettingsForm class.
        /// </summary>
        public OpcClientSettingsForm(string selectedController)
        {
            InitializeComponent();
            this.ApplyResourcesOnForm();
            this.CenterOnScreen();
            InitializeControllers(this.cbController, selectedController);
        }

        /// <summary>
        /// Checks whether current controller is ethernet and contains a Node
        /// </summary>
        /// <param name="controllerName">Controller name</param>
        /// <returns>Return if controller should be included in list of controllers or not</returns>
        protected override bool ShouldControllerBeIncluded(string controllerName)
        {
            if (m_ControllerRunTimeSettings[controllerName].DataSourceType == DataSourceType.Ethernet && !string.IsNullOrEmpty(m_ControllerRunTimeSettings[controllerName].Node))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Update UI controls
        /// </summary>
        protected override void UpdateControls()
        {
            if (CurrentControllerRunTimeSetting == null)
            {
                return;
            }

            this.txtNode.Text = CurrentControllerRunTimeSetting.Node;
            this.cbxServerName.Text = CurrentControllerRunTimeSetting.ServerName;
        }

        /// <summary>
        /// Ok click event handler
        /// </summary>
        /// <param name="sender">Sender </param>
        /// <param name="e">Event argument</param>
        private void OnOkClick(object sender, EventArgs e)
        {
            this.CloseDialog(DialogResult.OK);
        }

        /// <summary>
        /// Cancel click event handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event argument</param>
        private void OnCancelClick(object sender, EventArgs e)
        {
            this.CloseDialog(DialogResult.Cancel);
        }

        /// <summary>
        /// Selected index changed event for Controller combobox
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event argument</param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            this.UpdateControls();
        }

        private bool IsIP(string address)
        {
            try
            {
                IPAddress ip;
                if (!IPAddress.TryParse(address, out ip) || string.IsNullOrEmpty(ip.ToString()))
                {
                    return false;
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Node text box got focus event handler
        /// </summary>
        /// <param name="sender">Node text box </param>
        /// <param name="e">Event argument</param>
        private void OnNodeTextBoxGotFocus(object sender, EventArgs e)
        {
            if (IsIP(this.txtNode.Text))
            {
                ShowNumericKeyboard(this.RectangleToScreen(this.txtNode.Bounds));
            }
            else
            {
                ShowFullKeyboard(this.RectangleToScreen(this.txtNode.Bounds));
            }
        }

        /// <summary>
        /// Server text box got focus event handler
        /// </summary>
        /// <param name="sender">Server text box</param>
        /// <param name="e">Event argument</param>
        private void OnServerTextBoxGotFocus(object sender, EventArgs e)
        {
            ShowFullKeyboard(this.RectangleToScreen(this.cbxServerName.Bounds));
        }

        /// <summary>
        /// Node txtbox lost focus event handler
        /// </summary>
        /// <param name="sender">Node txtbox</param>
        /// <param name="e">Event argument</param>
        private void OnNodeTextBoxLostFocus(object sender, EventArgs e)
        {
            this.HideKeyboard();
            if (CurrentControllerRunTimeSetting == null)
            {
                return;
            }

            this.txtNode.Text = this.txtNode.Text.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
            m_ControllerRunTimeSettings[this.cbController.Text].Node = this.txtNode.Text;
        }

        /// <summary>
        /// ServerName textbox lost focus event handler
        /// </summary>
        /// <param name="sender">ServerName textbox</param>
        /// <param name="e">Event argument</param>
        private void OnServerNameTextBoxLostFocus(object sender, EventArgs e)
        {
            this.HideKeyboard();
            if (CurrentControllerRunTimeSetting == null)
            {
                return;
            }

            m_ControllerRunTimeSettings[this.cbController.Text].ServerName = this.cbxServerName.Text;
        }

        /// <summary>
        /// Node textbox validating event handler
        /// </summary>
        /// <param name="sender">Node textbox</param>
        /// <param name="e">Arguments</param>
        private void OnNodeValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(this.txtNode.Text))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// ServerName textbox validating event handler
        /// </summary>
        /// <param name="sender">ServerName textbox</param>
        /// <param name="e">Arguments</param>
        private void OnServerNameValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(this.cbxServerName.Text))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpcClientSettingsForm));
            this.btnOk = new Button();
            this.txtNode = new TextBox();
            this.lblNode = new Label();
            this.lblServerName = new Label();
            this.btnCancel = new Button();
            this.lblController = new Label();
            this.cbxServerName = new TextBox();
            this.cbController = new ComboBox();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new EventHandler(this.OnOkClick);
            // 
            // txtNode
            // 
            resources.ApplyResources(this.txtNode, "txtNode");
            this.txtNode.Name = "txtNode";
            this.txtNode.GotFocus += new EventHandler(this.OnNodeTextBoxGotFocus);
            this.txtNode.LostFocus += new EventHandler(this.OnNodeTextBoxLostFocus);
            this.txtNode.Validating += new System.ComponentModel.CancelEventHandler(this.OnNodeValidating);
            // 
            // lblNode
            // 
            resources.ApplyResources(this.lblNode, "lblNode");
            this.lblNode.Name = "lblNode";
            // 
            // lblServerName
            // 
            resources.ApplyResources(this.lblServerName, "lblServerName");
            this.lblServerName.Name = "lblServerName";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Click += new EventHandler(this.OnCancelClick);
            // 
            // lblController
            // 
            resources.ApplyResources(this.lblController, "lblController");
            this.lblController.Name = "lblController";
            // 
            // cbxServerName
            // 
            resources.ApplyResources(this.cbxServerName, "cbxServerName");
            this.cbxServerName.Name = "cbxServerName";
            this.cbxServerName.GotFocus += new EventHandler(this.OnServerTextBoxGotFocus);
            this.cbxServerName.LostFocus += new EventHandler(this.OnServerNameTextBoxLostFocus);
            this.cbxServerName.Validating += new System.ComponentModel.CancelEventHandler(this.OnServerNameValidating);
            // 
            // cbController
            // 
            this.cbController.DropDownStyle = ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbController, "cbController");
            this.cbController.Name = "cbController";
            this.cbController.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);
            // 
            // OpcClientSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cbxServerName);
            this.Controls.Add(this.lblController);
            this.Controls.Add(this.lblNode);
            this.Controls.Add(this.lblServerName);
            this.Controls.Add(this.cbController);
            this.Controls.Add(this.txtNode);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OpcClientSettingsForm";
            this.ResumeLayout(false);
        }
    }
}
