/*
 * Shows a fixed dialog for choosing new controllers in place of two old controller identifiers.
 * Each old identifier goes into a text box. Each select button asks the converter API service for
 * a data source container and puts that container's Driver name into a paired text box. After
 * every change to one of the new-driver boxes, Next is enabled only when no old identifier is left
 * without a new driver. The caller reads the two container properties and ControllersNotSet after
 * the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    public partial class TemporaryControllerSelectorForm : Form
    {
        private readonly Core.Api.Utilities.ILazy<IConverterApiService> converterManager;
        private IDataSourceContainer oldControllerOneContainer;
        private IDataSourceContainer oldControllerTwoContainer;
        private System.ComponentModel.IContainer components;
        private Panel panelControllerOne;
        private Label label1;
        private Label label14;
        private Panel panelControllerOneProgId;
        private TextBox textBoxControllerOneEndpoint;
        private TextBox textBoxControllerOneProgId;
        private Panel panelControllerTwo;
        private Label label2;
        private Label label6;
        private Panel panelControllerTwoProgId;
        private TextBox textBoxControllerTwoEndpoint;
        private TextBox textBoxControllerTwoProgId;
        private Panel panelDialogButtons;
        private Button buttonNextWindow;
        private Button buttonSelectControllerTwo;
        private Button buttonSelectControllerOne;

        public TemporaryControllerSelectorForm(string oldControllerOneProgId, string oldControllerTwoProgId)
        {
            // The converter service is fetched lazily, so it is not touched until a demo
            // controller or a selection is needed.
            this.converterManager = ServiceContainerCF.GetServiceLazy<IConverterApiService>();
            InitializeComponent();
            this.Text = TextsIde.TemporaryControllerSelectorFormTitle;

            // The pairing is: textBoxControllerOneEndpoint holds controller one's old id and
            // textBoxControllerTwoProgId its new driver; textBoxControllerOneProgId holds
            // controller two's old id and textBoxControllerTwoEndpoint its new driver.
            textBoxControllerOneEndpoint.Text = oldControllerOneProgId;
            textBoxControllerOneProgId.Text = oldControllerTwoProgId;
            // Only the two new-driver boxes re-evaluate Next when their text changes.
            textBoxControllerTwoProgId.TextChanged += TextControllerOneTextChanged;
            textBoxControllerTwoEndpoint.TextChanged += TextControllerOneTextChanged;

            // When the old id equals the broadcast tag, a demo controller is preset, so that pair
            // already counts as filled. Controller one always uses order 1 and controller two uses
            // order 4, both here and in the select handlers.
            if (oldControllerOneProgId == BroadcastingConstants.CommTiBroadcastTag)
            {
                textBoxControllerTwoProgId.Text = DefaultControllerTag;
                ControllerOneDataSourceContainer = converterManager.Value.CreateDemoController(1);
            }

            if (oldControllerTwoProgId == BroadcastingConstants.CommTiBroadcastTag)
            {
                textBoxControllerTwoEndpoint.Text = DefaultControllerTag;
                ControllerTwoDataSourceContainer = converterManager.Value.CreateDemoController(4);
            }

            // Selecting a second controller is possible only when an old id for controller two was
            // given.
            this.buttonSelectControllerTwo.Enabled = !string.IsNullOrEmpty(textBoxControllerOneProgId.Text);
            this.buttonNextWindow.Enabled = this.SelectButtonForTwoConrollerEnabled();
        }

        public IDataSourceContainer ControllerOneDataSourceContainer
        {
            get { return this.oldControllerOneContainer; }
            set { this.oldControllerOneContainer = value; }
        }
        public IDataSourceContainer ControllerTwoDataSourceContainer
        {
            get { return this.oldControllerTwoContainer; }
            set { this.oldControllerTwoContainer = value; }
        }

        /// <summary>
        /// Returns true while Next is disabled, meaning at least one old id still has no new
        /// driver.
        /// </summary>
        public bool ControllersNotSet()
        {
            return !this.buttonNextWindow.Enabled;
        }

        private void ButtonSelectControllerOneClick(object sender, EventArgs e)
        {
            this.ControllerOneDataSourceContainer = this.OpenControllerSelection(ControllerOneDataSourceContainer, 1,
                textBoxControllerTwoProgId);
        }

        private void ButtonSelectControllerTwoClick(object sender, EventArgs e)
        {
            this.ControllerTwoDataSourceContainer = this.OpenControllerSelection(ControllerTwoDataSourceContainer, 4,
                textBoxControllerTwoEndpoint);
        }

        /// <summary>
        /// Passes the current container to the service. On a result it shows the Driver and returns
        /// the container; on null it clears the box and returns null. The caller then overwrites
        /// the stored container, so a cancelled selection discards the earlier one. Changing the
        /// box text fires TextChanged, which updates Next.
        /// </summary>
        private IDataSourceContainer OpenControllerSelection(IDataSourceContainer controllerDsContainer, int controllerOrder, TextBox textBox)
        {
            controllerDsContainer = this.converterManager.Value.SetupControllerSelection(controllerDsContainer, controllerOrder);
            if (controllerDsContainer != null)
            {
                textBox.Text = controllerDsContainer.Driver;
                return controllerDsContainer;
            }
            else
            {
                textBox.Text = string.Empty;
            }

            return null;
        }

        /// <summary>
        /// Returns false if either pair still needs a selection. For example, old id "X" with an
        /// empty new box gives false, while an empty old id needs nothing.
        /// </summary>
        private bool SelectButtonForTwoConrollerEnabled()
        {
            if (IsTextBoxTextSetUp(this.textBoxControllerOneEndpoint, this.textBoxControllerTwoProgId))
            {
                return false;
            }
            else if (IsTextBoxTextSetUp(this.textBoxControllerOneProgId, this.textBoxControllerTwoEndpoint))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the first box has text and the second is empty.
        /// </summary>
        private bool IsTextBoxTextSetUp(TextBox progIdTextBox, TextBox endpointTextBox)
        {
            if (!string.IsNullOrEmpty(progIdTextBox.Text) && string.IsNullOrEmpty(endpointTextBox.Text))
            {
                return true;
            }

            return false;
        }

        private void TextControllerOneTextChanged(object sender, EventArgs e)
        {
            this.buttonNextWindow.Enabled = this.SelectButtonForTwoConrollerEnabled();
        }

        /// <summary>
        /// Closes the dialog without further checks; the results stay in the container properties.
        /// </summary>
        private void ButtonNextWindowClick(object sender, EventArgs e)
        {
            this.Close();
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
        /// Texts, positions and sizes come from the form's resources. ControlBox is false, which
        /// removes the title-bar close button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemporaryControllerSelectorForm));
            this.panelControllerOne = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.panelControllerOneProgId = new System.Windows.Forms.Panel();
            this.textBoxControllerOneEndpoint = new System.Windows.Forms.TextBox();
            this.textBoxControllerOneProgId = new System.Windows.Forms.TextBox();
            this.panelControllerTwo = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.panelControllerTwoProgId = new System.Windows.Forms.Panel();
            this.textBoxControllerTwoEndpoint = new System.Windows.Forms.TextBox();
            this.textBoxControllerTwoProgId = new System.Windows.Forms.TextBox();
            this.panelDialogButtons = new System.Windows.Forms.Panel();
            this.buttonNextWindow = new System.Windows.Forms.Button();
            this.buttonSelectControllerTwo = new System.Windows.Forms.Button();
            this.buttonSelectControllerOne = new System.Windows.Forms.Button();
            this.panelControllerOne.SuspendLayout();
            this.panelControllerOneProgId.SuspendLayout();
            this.panelControllerTwo.SuspendLayout();
            this.panelControllerTwoProgId.SuspendLayout();
            this.panelDialogButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControllerOne
            // 
            this.panelControllerOne.AccessibleDescription = null;
            this.panelControllerOne.AccessibleName = null;
            resources.ApplyResources(this.panelControllerOne, "panelControllerOne");
            this.panelControllerOne.BackgroundImage = null;
            this.panelControllerOne.Controls.Add(this.label1);
            this.panelControllerOne.Controls.Add(this.label14);
            this.panelControllerOne.Font = null;
            this.panelControllerOne.Name = "panelControllerOne";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // label14
            // 
            this.label14.AccessibleDescription = null;
            this.label14.AccessibleName = null;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Font = null;
            this.label14.Name = "label14";
            // 
            // panelControllerOneProgId
            // 
            this.panelControllerOneProgId.AccessibleDescription = null;
            this.panelControllerOneProgId.AccessibleName = null;
            resources.ApplyResources(this.panelControllerOneProgId, "panelControllerOneProgId");
            this.panelControllerOneProgId.BackgroundImage = null;
            this.panelControllerOneProgId.Controls.Add(this.textBoxControllerOneEndpoint);
            this.panelControllerOneProgId.Controls.Add(this.textBoxControllerOneProgId);
            this.panelControllerOneProgId.Font = null;
            this.panelControllerOneProgId.Name = "panelControllerOneProgId";
            // 
            // textBoxControllerOneEndpoint
            // 
            this.textBoxControllerOneEndpoint.AccessibleDescription = null;
            this.textBoxControllerOneEndpoint.AccessibleName = null;
            resources.ApplyResources(this.textBoxControllerOneEndpoint, "textBoxControllerOneEndpoint");
            this.textBoxControllerOneEndpoint.BackgroundImage = null;
            this.textBoxControllerOneEndpoint.Font = null;
            this.textBoxControllerOneEndpoint.Name = "textBoxControllerOneEndpoint";
            // 
            // textBoxControllerOneProgId
            // 
            this.textBoxControllerOneProgId.AccessibleDescription = null;
            this.textBoxControllerOneProgId.AccessibleName = null;
            resources.ApplyResources(this.textBoxControllerOneProgId, "textBoxControllerOneProgId");
            this.textBoxControllerOneProgId.BackgroundImage = null;
            this.textBoxControllerOneProgId.Font = null;
            this.textBoxControllerOneProgId.Name = "textBoxControllerOneProgId";
            // 
            // panelControllerTwo
            // 
            this.panelControllerTwo.AccessibleDescription = null;
            this.panelControllerTwo.AccessibleName = null;
            resources.ApplyResources(this.panelControllerTwo, "panelControllerTwo");
            this.panelControllerTwo.BackgroundImage = null;
            this.panelControllerTwo.Controls.Add(this.label2);
            this.panelControllerTwo.Controls.Add(this.label6);
            this.panelControllerTwo.Font = null;
            this.panelControllerTwo.Name = "panelControllerTwo";
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = null;
            this.label6.AccessibleName = null;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Font = null;
            this.label6.Name = "label6";
            // 
            // panelControllerTwoProgId
            // 
            this.panelControllerTwoProgId.AccessibleDescription = null;
            this.panelControllerTwoProgId.AccessibleName = null;
            resources.ApplyResources(this.panelControllerTwoProgId, "panelControllerTwoProgId");
            this.panelControllerTwoProgId.BackgroundImage = null;
            this.panelControllerTwoProgId.Controls.Add(this.textBoxControllerTwoEndpoint);
            this.panelControllerTwoProgId.Controls.Add(this.textBoxControllerTwoProgId);
            this.panelControllerTwoProgId.Font = null;
            this.panelControllerTwoProgId.Name = "panelControllerTwoProgId";
            // 
            // textBoxControllerTwoEndpoint
            // 
            this.textBoxControllerTwoEndpoint.AccessibleDescription = null;
            this.textBoxControllerTwoEndpoint.AccessibleName = null;
            resources.ApplyResources(this.textBoxControllerTwoEndpoint, "textBoxControllerTwoEndpoint");
            this.textBoxControllerTwoEndpoint.BackgroundImage = null;
            this.textBoxControllerTwoEndpoint.Font = null;
            this.textBoxControllerTwoEndpoint.Name = "textBoxControllerTwoEndpoint";
            // 
            // textBoxControllerTwoProgId
            // 
            this.textBoxControllerTwoProgId.AccessibleDescription = null;
            this.textBoxControllerTwoProgId.AccessibleName = null;
            resources.ApplyResources(this.textBoxControllerTwoProgId, "textBoxControllerTwoProgId");
            this.textBoxControllerTwoProgId.BackgroundImage = null;
            this.textBoxControllerTwoProgId.Font = null;
            this.textBoxControllerTwoProgId.Name = "textBoxControllerTwoProgId";
            // 
            // panelDialogButtons
            // 
            this.panelDialogButtons.AccessibleDescription = null;
            this.panelDialogButtons.AccessibleName = null;
            resources.ApplyResources(this.panelDialogButtons, "panelDialogButtons");
            this.panelDialogButtons.BackgroundImage = null;
            this.panelDialogButtons.Controls.Add(this.buttonNextWindow);
            this.panelDialogButtons.Controls.Add(this.buttonSelectControllerTwo);
            this.panelDialogButtons.Controls.Add(this.buttonSelectControllerOne);
            this.panelDialogButtons.Font = null;
            this.panelDialogButtons.Name = "panelDialogButtons";
            // 
            // buttonNextWindow
            // 
            this.buttonNextWindow.AccessibleDescription = null;
            this.buttonNextWindow.AccessibleName = null;
            resources.ApplyResources(this.buttonNextWindow, "buttonNextWindow");
            this.buttonNextWindow.BackgroundImage = null;
            this.buttonNextWindow.Font = null;
            this.buttonNextWindow.Name = "buttonNextWindow";
            this.buttonNextWindow.UseVisualStyleBackColor = true;
            this.buttonNextWindow.Click += new System.EventHandler(ButtonNextWindowClick);
            // 
            // buttonSelectControllerTwo
            // 
            this.buttonSelectControllerTwo.AccessibleDescription = null;
            this.buttonSelectControllerTwo.AccessibleName = null;
            resources.ApplyResources(this.buttonSelectControllerTwo, "buttonSelectControllerTwo");
            this.buttonSelectControllerTwo.BackgroundImage = null;
            this.buttonSelectControllerTwo.Font = null;
            this.buttonSelectControllerTwo.Name = "buttonSelectControllerTwo";
            this.buttonSelectControllerTwo.UseVisualStyleBackColor = true;
            this.buttonSelectControllerTwo.Click += new System.EventHandler(this.ButtonSelectControllerTwoClick);
            // 
            // buttonSelectControllerOne
            // 
            this.buttonSelectControllerOne.AccessibleDescription = null;
            this.buttonSelectControllerOne.AccessibleName = null;
            resources.ApplyResources(this.buttonSelectControllerOne, "buttonSelectControllerOne");
            this.buttonSelectControllerOne.BackgroundImage = null;
            this.buttonSelectControllerOne.Font = null;
            this.buttonSelectControllerOne.Name = "buttonSelectControllerOne";
            this.buttonSelectControllerOne.UseVisualStyleBackColor = true;
            this.buttonSelectControllerOne.Click += new System.EventHandler(this.ButtonSelectControllerOneClick);
            // 
            // TemporaryControllerSelectorForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.ControlBox = false;
            this.Controls.Add(this.panelDialogButtons);
            this.Controls.Add(this.panelControllerTwoProgId);
            this.Controls.Add(this.panelControllerTwo);
            this.Controls.Add(this.panelControllerOneProgId);
            this.Controls.Add(this.panelControllerOne);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TemporaryControllerSelectorForm";
            this.panelControllerOne.ResumeLayout(false);
            this.panelControllerOne.PerformLayout();
            this.panelControllerOneProgId.ResumeLayout(false);
            this.panelControllerOneProgId.PerformLayout();
            this.panelControllerTwo.ResumeLayout(false);
            this.panelControllerTwo.PerformLayout();
            this.panelControllerTwoProgId.ResumeLayout(false);
            this.panelControllerTwoProgId.PerformLayout();
            this.panelDialogButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
