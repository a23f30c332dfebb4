#region using

using System.Windows.Forms;

using Peldevio.ApplicationFramework.Tools.Email;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    /// <summary>
    /// Class EmailBrowserControl
    /// </summary>
    public class EmailBrowserControl : DeviceBrowserControl
    {
        #region Private Members

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private const string addDelimiter = ", ";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageList;

        #endregion

        #region Constructors and Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public EmailBrowserControl()
        {
            // Must run before the description texts are set, since the base tree view and link
            // label are set up here.
            this.InitializeComponent();

            OutputDeviceDescription = TextsIde.SelectIfThisGroupContactShouldRecieveAlarmMessages;
            // Empty so no default text is shown until a device is picked.
            DefaultDescription = string.Empty;
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Adds the devices to the treeview.
        /// </summary>
        /// <param name="projectItem">The OutputDeviceProjectItem</param>
        protected override void AddDevicesToTreeView(OutputDeviceProjectItem projectItem)
        {
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Windows Forms control and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components such as the image list are released only on explicit dispose, not
            // from the finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailBrowserControl));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // m_TreeView
            // 
            this.m_TreeView.ImageIndex = 0;
            this.m_TreeView.ImageList = this.imageList;
            this.m_TreeView.SelectedImageIndex = 0;
            this.m_TreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            // 
            // m_LinkLabel
            // 
            this.m_LinkLabel.TabStop = false;
            this.m_LinkLabel.Text = "";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "OutputDevice");
            this.imageList.Images.SetKeyName(1, "Send_Mail");

            // 
            // EmailBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EmailBrowserControl";

            this.ResumeLayout(false);
        }

        #endregion
    }
}
