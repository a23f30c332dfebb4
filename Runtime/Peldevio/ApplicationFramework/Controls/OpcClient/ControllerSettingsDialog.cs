/*
 * Shows the settings read from a file in a grid, with a text box for editing the selected
 * setting's value and OK, Cancel and Reset buttons. SettingsFilePath must be set before the form
 * loads, because the Load handler builds the manager from it and binds the grid and text box to
 * the list the manager reads. OK writes that list back to the file, Cancel closes without writing,
 * and Reset reloads the default values into the same list.
 */
namespace Peldevio.ApplicationFramework.Controls.OpcClient
{
    using System;
    using System.Windows.Forms;
    using Common.MultiLanguage;
    using Common.Utilities;
    using Runtime;

    public class ControllerSettingsDialog : FormBase
    {
        private ControllerSettingsManager controllerSettingsManager;
        private string settingsFilePath;
        private System.ComponentModel.IContainer components;
        private DataGrid dataGrid1;
        private Button buttonOk;
        private Button buttonCancel;
        private Button resetButton;
        private BindingSource bindingSource;
        private DataGridTableStyle dataGridTableStyle1;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTextBoxColumn dataGridTextBoxColumn3;
        private TextBox textBox;

        public ControllerSettingsDialog()
        {
            this.InitializeComponent();
            this.ApplyResourcesOnForm();
            this.CenterOnScreen();
            GridHelper.HideCaptionInFF(this.dataGrid1);
            GridHelper.HideRowHeadersInFF(this.dataGridTableStyle1);
            this.Load += new EventHandler(this.ControllerSettingsDialog_Load);
            this.textBox.GotFocus += new EventHandler(this.TextBox_GotFocus);
            this.textBox.LostFocus += new EventHandler(this.TextBox_LostFocus);
        }

        public string SettingsFilePath
        {
            get { return this.settingsFilePath; }
            set { this.settingsFilePath = value; }
        }

        private void ControllerSettingsDialog_Load(object sender, EventArgs e)
        {
            // A new manager is created on each load, and creating it copies the settings file to a
            // default file if none exists yet.
            this.controllerSettingsManager = new ControllerSettingsManager(this.SettingsFilePath);

            this.bindingSource.DataSource = this.controllerSettingsManager.ReadSettings();
            // The grid and text box share one binding source, so the text box follows the current
            // grid row, and OnPropertyChanged pushes each edit into that setting's Value as it is
            // typed.
            this.textBox.DataBindings.Add("Text", this.bindingSource, "Value", false, DataSourceUpdateMode.OnPropertyChanged);
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.controllerSettingsManager.WriteSettings();
            this.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void ResetButton_Click(object sender, EventArgs e)
        {
            // Binding is suspended while defaults overwrite the values of the existing setting
            // objects, and resumed afterwards so the grid and text box show the new values.
            this.bindingSource.SuspendBinding();
            this.controllerSettingsManager.RestoreDefaultValues();
            this.bindingSource.ResumeBinding();
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            // An on-screen keyboard is shown over the text box's client area while it has focus
            // and hidden again when it loses focus.
            this.ShowKeyboard(this.textBox.ClientRectangle);
        }

        private void TextBox_LostFocus(object sender, EventArgs e)
        {
            this.HideKeyboard();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            // Resources
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ControllerSettingsDialog));
            this.bindingSource = new BindingSource(this.components);
            this.dataGrid1 = new DataGrid();
            this.dataGridTableStyle1 = new DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new DataGridTextBoxColumn();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.resetButton = new Button();
            this.textBox = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();

            //
            // dataGrid1
            // 
            resources.ApplyResources(this.dataGrid1, "dataGrid1");
            this.dataGrid1.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.dataGrid1.DataSource = this.bindingSource;
            this.dataGrid1.Name = "dataGrid1";
            this.dataGrid1.RowHeadersVisible = false;
            this.dataGrid1.TableStyles.Add(this.dataGridTableStyle1);

            //
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn1);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn2);
            this.dataGridTableStyle1.GridColumnStyles.Add(this.dataGridTextBoxColumn3);
            this.dataGridTableStyle1.MappingName = "ControllerSetting";

            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumn1, "dataGridTextBoxColumn1");
            
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumn2, "dataGridTextBoxColumn2");
            
            //
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            resources.ApplyResources(this.dataGridTextBoxColumn3, "dataGridTextBoxColumn3");

            //
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Click += new System.EventHandler(this.ButtonOk_Click);

            //
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);

            //
            // resetButton
            // 
            resources.ApplyResources(this.resetButton, "resetButton");
            this.resetButton.Name = "resetButton";
            this.resetButton.Click += new System.EventHandler(this.ResetButton_Click);

            //
            // textBox
            // 
            resources.ApplyResources(this.textBox, "textBox");
            this.textBox.Name = "textBox";

            // 
            // SettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");

            // Controls to this form
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.dataGrid1);

            // Styles
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            this.Name = "SettingDialog";
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
