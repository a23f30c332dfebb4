/*
 * A settings dialog for the SMS output device. It fetches the device from DeviceManagerService,
 * fills a URL box and a message-body box from it, and on save writes the edited text back and
 * passes the device to SaveDevice. InitControls and SaveValues override the base class's load and
 * save steps.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.Devices
{
    public class SMSConfiguration : DeviceConfigurationBase
    {
        public SMSConfiguration()
        {
            InitializeComponent();
            this.ApplyResourcesOnForm();
            // The device is assigned before SetupAndInitialize runs. Both overrides skip their
            // work when it is null.
            device = DeviceManagerService.GetOutputDevice<ISMSDevice>();
            SetupAndInitialize();
            btnSubmit.Click   += OnSubmitButtonClick;
            btnCancel.Click   += OnCancelButtonClick;
        }

        protected override void InitControls()
        {
            if (device != null)
            {
                txtUrl.Text = device.URL;
                // Literal backslash-n pairs in the stored body become real line breaks, so
                // "Hi\nBye" shows on two lines.
                txtMessageBody.Text = device.Body.Replace("\\n", Environment.NewLine);
            }
        }

        protected override bool SaveValues()
        {
            if (device != null)
            {
                device.URL = txtUrl.Text;
                device.Body = txtMessageBody.Text;

                SaveDevice(device as IOutputDevice);
            }

            // Reports success even when no device exists to save.
            return true;
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal. Base disposal runs in every
            // case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SMSConfiguration));
            txtUrl         = new TextBox();
            labUrl         = new Label();
            btnSubmit      = new Button();
            btnCancel      = new Button();
            txtMessageBody = new TextBox();
            labName        = new Label();
            labMessageBody = new Label();
            labDesc        = new Label();
            boxFields      = new Panel();
            boxFields.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(txtUrl, "txtUrl");
            txtUrl.Name = "txtUrl";

            resources.ApplyResources(labUrl, "labUrl");
            labUrl.Name = "labUrl";

            resources.ApplyResources(btnSubmit, "btnSubmit");
            btnSubmit.Name = "btnSubmit";

            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";

            txtMessageBody.AcceptsReturn = true;
            resources.ApplyResources(txtMessageBody, "txtMessageBody");
            txtMessageBody.Name = "txtMessageBody";

            resources.ApplyResources(labName, "labName");
            labName.Name = "labName";

            resources.ApplyResources(labMessageBody, "labMessageBody");
            labMessageBody.Name = "labMessageBody";

            resources.ApplyResources(labDesc, "labDesc");
            labDesc.Name = "labDesc";

            resources.ApplyResources(boxFields, "boxFields");
            boxFields.Controls.Add(labDesc);
            boxFields.Controls.Add(labUrl);
            boxFields.Controls.Add(labMessageBody);
            boxFields.Controls.Add(txtMessageBody);
            boxFields.Controls.Add(labName);
            boxFields.Controls.Add(txtUrl);
            boxFields.Name = "boxFields";

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(boxFields);
            Controls.Add(btnSubmit);
            Controls.Add(btnCancel);
            Name = "SMSConfiguration";
            boxFields.ResumeLayout(false);
            ResumeLayout(false);
        }

        readonly ISMSDevice device;

        private IContainer components;
        private TextBox    txtUrl;
        private Label      labUrl;
        private Button     btnSubmit;
        private Button     btnCancel;
        private TextBox    txtMessageBody;
        private Label      labName;
        private Label      labMessageBody;
        private Label      labDesc;
        private Panel      boxFields;
    }
}
