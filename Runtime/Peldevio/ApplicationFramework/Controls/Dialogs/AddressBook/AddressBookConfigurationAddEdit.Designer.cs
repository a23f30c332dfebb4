using Peldevio.ApplicationFramework.Common.MultiLanguage;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.AddressBook
{
    partial class AddressBookConfigurationAddEdit
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.TextBox textBoxEmailAddress;
        private System.Windows.Forms.TextBox textBoxMobilePhone;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button buttonAdd;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary> 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary> 
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBookConfigurationAddEdit));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            if (isAlarmDistributorAdditionalFeatureActivated)
            {
                label3 = new System.Windows.Forms.Label();
                textBoxMobilePhone = new System.Windows.Forms.TextBox();
            }
            label4 = new System.Windows.Forms.Label();
            textBoxFirstName = new System.Windows.Forms.TextBox();
            textBoxLastName = new System.Windows.Forms.TextBox();
            textBoxEmailAddress = new System.Windows.Forms.TextBox();
            CancelButton = new System.Windows.Forms.Button();
            buttonAdd = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label3
            // 
            if (isAlarmDistributorAdditionalFeatureActivated)
            {
                resources.ApplyResources(label3, "label3");
                label3.Name = "label3";
                // 
                // textBoxMobilePhone
                // 
                resources.ApplyResources(textBoxMobilePhone, "textBoxMobilePhone");
                textBoxMobilePhone.Name = "textBoxMobilePhone";
            }
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // textBoxFirstName
            // 
            resources.ApplyResources(textBoxFirstName, "textBoxFirstName");
            textBoxFirstName.Name = "textBoxFirstName";
            // 
            // textBoxLastName
            // 
            resources.ApplyResources(textBoxLastName, "textBoxLastName");
            textBoxLastName.Name = "textBoxLastName";
            // 
            // textBoxEmailAddress
            // 
            resources.ApplyResources(textBoxEmailAddress, "textBoxEmailAddress");
            textBoxEmailAddress.Name = "textBoxEmailAddress";
            // 
            // CancelButton
            // 
            resources.ApplyResources(CancelButton, "CancelButton");
            CancelButton.Name = "CancelButton";
            CancelButton.Click += new System.EventHandler(CancelButtonClicked);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(buttonAdd, "buttonAdd");
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Click += new System.EventHandler(okButton_Click);
            // 
            // AddressBookConfigurationAddEdit
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            Controls.Add(buttonAdd);
            Controls.Add(CancelButton);
            Controls.Add(textBoxEmailAddress);
            Controls.Add(textBoxLastName);
            Controls.Add(textBoxFirstName);
            if (isAlarmDistributorAdditionalFeatureActivated)
            {
                Controls.Add(textBoxMobilePhone);
                Controls.Add(label3);
            }
            Controls.Add(label4);
            Controls.Add(label2);
            Controls.Add(label1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddressBookConfigurationAddEdit";
            ResumeLayout(false);
        }

        #endregion
    }
}
