using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.Devices
{
    /// <summary>
    /// Lets the operator set where the printer is: its network path and the account used for it.
    /// </summary>
    public class PrinterConfiguration : DeviceConfigurationBase
    {
        public PrinterConfiguration()
        {
            InitializeComponent();
            device = DeviceManagerService?.GetOutputDevice<IPrinterDevice>();
            SetupAndInitialize();
            btnSubmit.Click += OnSubmitButtonClick;
            btnCancel.Click += OnCancelButtonClick;
        }

        protected override void InitControls()
        {
            if (device != null)
            {
                txtPath.Text = device.PrinterPath;
                txtUserName.Text = device.UserName;
                txtPassword.Text = device.Password;
            }
        }

        protected override bool SaveValues()
        {
            if (device != null)
            {
                device.PrinterPath = txtPath.Text;
                device.UserName = txtUserName.Text;
                device.Password = txtPassword.Text;

                SaveDevice(device);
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

        private void InitializeComponent()
        {
            labPath     = new Label { Text = "Printer path", Location = new Point(10, 12), AutoSize = true };
            txtPath     = new TextBox { Name = "txtPath", Location = new Point(120, 10), Width = 220 };
            labUserName = new Label { Text = "User name", Location = new Point(10, 42), AutoSize = true };
            txtUserName = new TextBox { Name = "txtUserName", Location = new Point(120, 40), Width = 220 };
            labPassword = new Label { Text = "Password", Location = new Point(10, 72), AutoSize = true };
            txtPassword = new TextBox { Name = "txtPassword", Location = new Point(120, 70), Width = 220, PasswordChar = '*' };
            btnSubmit   = new Button { Name = "btnSubmit", Text = "OK", Location = new Point(180, 110) };
            btnCancel   = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(265, 110) };

            SuspendLayout();
            ClientSize = new Size(350, 145);
            Controls.Add(labPath);
            Controls.Add(txtPath);
            Controls.Add(labUserName);
            Controls.Add(txtUserName);
            Controls.Add(labPassword);
            Controls.Add(txtPassword);
            Controls.Add(btnSubmit);
            Controls.Add(btnCancel);
            Name = "PrinterConfiguration";
            ResumeLayout(false);
        }

        readonly IPrinterDevice device;

        private IContainer components;
        private Label      labPath;
        private TextBox    txtPath;
        private Label      labUserName;
        private TextBox    txtUserName;
        private Label      labPassword;
        private TextBox    txtPassword;
        private Button     btnSubmit;
        private Button     btnCancel;
    }
}
