using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.Devices
{
    /// <summary>
    /// The e-mail device's settings: sender, SMTP server and port, login, and the subject and body of the messages.
    /// </summary>
    public class EmailConfiguration : DeviceConfigurationBase
    {
        public EmailConfiguration()
        {
            InitializeComponent();
            device = DeviceManagerService.GetOutputDevice<IEmailDevice>();
            SetupAndInitialize();
            btnSubmit.Click += OnSubmitButtonClick;
            btnCancel.Click += OnCancelButtonClick;
        }

        protected override void InitControls()
        {
            if (device != null)
            {
                txtFromName.Text = device.FromName;
                txtFromEmailAddress.Text = device.FromEmailAddress;
                txtSmtpServer.Text = device.SMTPServer;
                txtPort.Text = device.Port.ToString();
                txtUserName.Text = device.UserName;
                txtPassword.Text = device.Password;
                txtSubject.Text = device.Subject;
                txtBody.Text = device.Body;
            }
        }

        protected override bool SaveValues()
        {
            if (device != null)
            {
                int port;
                if (!int.TryParse(txtPort.Text, out port) || port <= 0 || port > 65535)
                {
                    return false;
                }

                device.FromName = txtFromName.Text;
                device.FromEmailAddress = txtFromEmailAddress.Text;
                device.SMTPServer = txtSmtpServer.Text;
                device.Port = port;
                device.UserName = txtUserName.Text;
                device.Password = txtPassword.Text;
                device.Subject = txtSubject.Text;
                device.Body = txtBody.Text;

                SaveDevice(device as IOutputDevice);
            }

            return true;
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private TextBox AddField(string label, int row)
        {
            Controls.Add(new Label { Text = label, Location = new Point(8, 12 + row * 28), Size = new Size(120, 20) });
            var textBox = new TextBox { Location = new Point(132, 8 + row * 28), Size = new Size(220, 20) };
            Controls.Add(textBox);
            return textBox;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            txtFromName = AddField("From name", 0);
            txtFromEmailAddress = AddField("From address", 1);
            txtSmtpServer = AddField("SMTP server", 2);
            txtPort = AddField("Port", 3);
            txtUserName = AddField("User name", 4);
            txtPassword = AddField("Password", 5);
            txtPassword.PasswordChar = '*';
            txtSubject = AddField("Subject", 6);
            txtBody = AddField("Body", 7);

            btnSubmit = new Button { Name = "btnSubmit", Text = "OK", Location = new Point(184, 236), Size = new Size(80, 28) };
            btnCancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(272, 236), Size = new Size(80, 28) };

            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(360, 272);
            Text = "Email";
            Controls.Add(btnSubmit);
            Controls.Add(btnCancel);
            Name = "EmailConfiguration";
            ResumeLayout(false);
        }

        readonly IEmailDevice device;

        private IContainer components;
        private TextBox txtFromName;
        private TextBox txtFromEmailAddress;
        private TextBox txtSmtpServer;
        private TextBox txtPort;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private TextBox txtSubject;
        private TextBox txtBody;
        private Button btnSubmit;
        private Button btnCancel;
    }
}
