using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Resources = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Displays information about the reservation of available serial ports.
    /// </summary>
    public class ReserveSerialPortsNotificationControl : UserControl
    {
        #region Constructors    

        /// <summary>
        /// Initializes a new instance of the <see cref="ReserveSerialPortsNotificationControl"/> class.
        /// </summary>
        public ReserveSerialPortsNotificationControl()
        {
            // The label text is set after InitializeComponent because that method first assigns a
            // placeholder text.
            InitializeComponent();

            // Resources
            m_textLabel.Text = Resources.Texts.TextsIde.SystemRequirements_AvailableSerialPortsWillBeReserved;
        }

        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="ReserveSerialPortsNotificationControl"/> control and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released when disposing; on the finalizer path the base
            // class handles the rest.
            if (disposing)
            {
                if (m_components != null)
                {
                    m_components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Private Methods

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            m_textLabel = new Label();

            m_mainPanel = new Panel();
            m_mainPanel.SuspendLayout();

            this.SuspendLayout();

            // m_textLabel
            m_textLabel.Location = new Point(0, 0);
            m_textLabel.Margin = new Padding(5, 0, 5, 0);
            m_textLabel.Dock = DockStyle.Fill;
            m_textLabel.Name = "m_messageBox";
            m_textLabel.Size = new Size(390, 235);
            m_textLabel.TabIndex = 1;
            m_textLabel.Text = "label1";
            m_textLabel.TextAlign = ContentAlignment.MiddleLeft;
            m_mainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // m_mainPanel
            m_mainPanel.Controls.Add(m_textLabel);
            m_mainPanel.Dock = DockStyle.Top;
            m_mainPanel.Location = new Point(0, 0);
            m_mainPanel.Margin = new Padding(10);
            m_mainPanel.Name = "m_mainPanel";
            m_mainPanel.Size = new Size(395, 245);
            m_mainPanel.TabIndex = 4;
            m_mainPanel.BackColor = SystemColors.Info;
            m_mainPanel.BorderStyle = BorderStyle.FixedSingle;

            // ReserveSerialPortsNotificationControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(m_mainPanel);
            Name = "ReserveSerialPortsNotificationControl";
            Size = new Size(395, 237);
            m_mainPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region Windows Form Designer support members

        /// <summary>
        /// The panel docks to the top at 245 pixels high while the control itself is 237, so the
        /// bottom edge of the panel's border falls outside the visible area.
        /// </summary>
        private Panel m_mainPanel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer m_components = null;

        /// <summary>
        /// The label fills the panel, so the message wraps within the panel width, centred
        /// vertically and aligned left.
        /// </summary>
        private Label m_textLabel;

        #endregion
    }
}
