namespace Peldevio.ApplicationFramework.Tools.DeviceManager
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Core.Api.Service;

    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Represents the printer browser control used in the device browser.
    /// </summary>
    public class PrinterBrowserControl : DeviceBrowserControl
    {
        /// <summary>
        /// Separator used when listing the output device types a printer receives.
        /// </summary>
        private const string OutputDeviceTypesDelimiter = ", ";
        private IContainer components;
        private ImageList m_PrintersImageList;

        /// <summary>
        /// Looked up on every access and may be null, so callers must check before using it.
        /// </summary>
        private IDeviceManagerService DeviceManagerService => ServiceContainerCF.GetServiceSafe<IDeviceManagerService>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterBrowserControl"/> class.
        /// </summary>
        public PrinterBrowserControl()
        {
            // Must run before the texts below, because the base control's link label and tree view
            // are wired up here.
            this.InitializeComponent();

            this.DefaultDescription = TextsIde.ClickTheAddPrinterLinkToAddANewPrinter;
            this.m_LinkLabel.Text = TextsIde.AddPrinter;
            this.OutputDeviceDescription = TextsIde.SelectIfThisPrinterShouldRecieveAlarmMessages;
        }

        /// <summary>
        /// Adds the printer treeview node for the specified project item.
        /// </summary>
        /// <param name="projectItem">The project item.</param>
        protected override void AddDevicesToTreeView(OutputDeviceProjectItem projectItem)
        {
        }

        /// <summary>
        /// Called when the add printer link label is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        protected internal void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Without the device manager service the click does nothing, so no printer is added.
            if (this.DeviceManagerService != null)
            {
                // The printer is created from its type name; the browser is then refreshed so the
                // new device shows in the tree.
                this.DeviceManagerService.AddDevice(Type.GetType(DeviceTypes.PrinterDevice));
                this.UpdateBrowserControl();
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The image list is owned by the components container, so disposing the container also
            // releases the printer images.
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
        /// Initialize the Designer generated code for this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrinterBrowserControl));
            this.m_PrintersImageList = new ImageList(this.components);

            this.SuspendLayout();

            this.m_PrintersImageList.TransparentColor = System.Drawing.Color.Magenta;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);

            this.m_TreeView.ImageList = this.m_PrintersImageList;
            this.m_TreeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.m_PrintersImageList.ImageStream = (ImageListStreamer)(resources.GetObject("m_PrintersImageList.ImageStream"));
            this.m_TreeView.ImageIndex = 0;
            this.m_LinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLinkClicked);

            this.m_PrintersImageList.Images.SetKeyName(0, "Key.bmp");
            this.m_TreeView.SelectedImageIndex = 0;

            this.Name = "PrintersPropertyPage";

            this.ResumeLayout(false);
        }
    }
}
