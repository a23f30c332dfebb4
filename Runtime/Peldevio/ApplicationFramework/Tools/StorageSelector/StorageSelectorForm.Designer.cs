using System;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public partial class StorageSelectorForm
    {
        private System.ComponentModel.IContainer components;
        protected Label m_ExportPathLabel;
        protected NodeImageComboBox m_RemovableDrivesComboBox;
        protected Button m_CancelButton;
        protected Button m_RefreshButton;
        protected Button m_OkButton;
        protected ImageList m_DriveTypeImageList;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(StorageSelectorForm));
            m_ExportPathLabel = new Label();
            m_RemovableDrivesComboBox = new NodeImageComboBox();
            m_DriveTypeImageList = new ImageList(components);
            m_CancelButton = new Button();
            m_RefreshButton = new Button();
            m_OkButton = new Button();
            SuspendLayout();
            // 
            // m_ExportPathLabel
            // 
            m_ExportPathLabel.AutoSize = true;
            m_ExportPathLabel.Location = new Point(8, 20);
            m_ExportPathLabel.Name = "m_ExportPathLabel";
            m_ExportPathLabel.Size = new Size(0, 15);
            m_ExportPathLabel.TabIndex = 1;
            m_ExportPathLabel.Text = string.Format(TextsCF.ExportPathText.GetTranslation(), string.Empty);
            // 
            // m_RemovableDrivesComboBox
            // 
            m_RemovableDrivesComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            m_RemovableDrivesComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            m_RemovableDrivesComboBox.ItemHeight = 40;
            m_RemovableDrivesComboBox.Location = new Point(8, 60);
            m_RemovableDrivesComboBox.Name = "m_RemovableDrivesComboBox";
            m_RemovableDrivesComboBox.Size = new Size(364, 46);
            m_RemovableDrivesComboBox.TabIndex = 2;
            m_RemovableDrivesComboBox.SelectImage = SelectImage;
            m_RemovableDrivesComboBox.SelectedIndexChanged += new EventHandler(m_RemovableDrivesComboBox_SelectedIndexChanged);
            // 
            // m_DriveTypeImageList
            // 
            m_DriveTypeImageList.ColorDepth = ColorDepth.Depth8Bit;
            m_DriveTypeImageList.ImageStream = ((ImageListStreamer)(componentResourceManager.GetObject("m_DriveTypeImageList.ImageStream")));
            m_DriveTypeImageList.TransparentColor = Color.Transparent;
            m_DriveTypeImageList.Images.SetKeyName(0, "UsbDevice");
            m_DriveTypeImageList.Images.SetKeyName(1, "SDDevice");
            m_DriveTypeImageList.Images.SetKeyName(2, "AppDeviceInContainer");
            m_DriveTypeImageList.Images.SetKeyName(3, "ContainerDevice");
            // 
            // m_CancelButton
            // 
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Location = new Point(8, 141);
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.Size = new Size(110, 29);
            m_CancelButton.TabIndex = 3;
            m_CancelButton.Text = TextsCF.Cancel.GetTranslation();
            m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_RefreshButton
            // 
            m_RefreshButton.Location = new Point(134, 141);
            m_RefreshButton.Name = "m_RefreshButton";
            m_RefreshButton.Size = new Size(110, 29);
            m_RefreshButton.TabIndex = 4;
            m_RefreshButton.Text = TextsCF.Refresh.GetTranslation();
            m_RefreshButton.UseVisualStyleBackColor = true;
            m_RefreshButton.Click += new EventHandler(m_RefreshButton_Click);
            // 
            // m_OkButton
            // 
            m_OkButton.DialogResult = DialogResult.OK;
            m_OkButton.Location = new Point(260, 141);
            m_OkButton.Name = "m_OkButton";
            m_OkButton.Size = new Size(110, 29);
            m_OkButton.TabIndex = 5;
            m_OkButton.Text = TextsCF.Ok.GetTranslation();
            m_OkButton.UseVisualStyleBackColor = true;
            // 
            // StorageSelectorForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(380, 192);
            Controls.Add(m_ExportPathLabel);
            Controls.Add(m_RemovableDrivesComboBox);
            Controls.Add(m_CancelButton);
            Controls.Add(m_RefreshButton);
            Controls.Add(m_OkButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExportForm";
            ShowInTaskbar = false;
            Text = TextsCF.StorageSelectorFormTitle.GetTranslation() + (string.IsNullOrWhiteSpace(_fileNameToDisplay) ? string.Empty : "(" + _fileNameToDisplay);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
