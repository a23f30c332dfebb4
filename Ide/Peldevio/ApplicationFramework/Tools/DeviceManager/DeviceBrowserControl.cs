using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
namespace Peldevio.ApplicationFramework.Tools.DeviceManager {
    /// <summary>
    /// Provides a TreeView for selecting devices. Inherits from BrowserControl.
    /// </summary>
    public class DeviceBrowserControl : DropDownBrowserControl {
        #region  Private Members
        private const string DescriptionSeparator = ", ";
        private List<string> m_CheckedDevices;
        private string m_OutputDeviceDescription;
        private IContainer components = null;
        #endregion  Private Members
        /// <summary>
        /// Initialization. Constructor.
        /// </summary>
        public DeviceBrowserControl() : base() {
            InitializeComponent();
            m_CheckedDevices = new List<string>();
            // Start with the default text until the mouse moves over a device node.
            Description = DefaultDescription;
        }
        #region  Property
        /// <summary>
        /// Gets or sets the description of OutputDevice.
        /// </summary>
        protected internal string OutputDeviceDescription {
            get {
                return m_OutputDeviceDescription;
            }
            set {
                // Skips the assignment when the text is unchanged.
                if(m_OutputDeviceDescription == value) {
                    return;
                }
                m_OutputDeviceDescription = value;
            }
        }
        /// <summary>
        /// Gets or sets the string of the checked OutputDevice in the project.
        /// </summary>
        public List<string> CheckedDevices {
            get {
                return m_CheckedDevices;
            }
            set {
                // Replaces the list reference; a null value makes later Value assignments throw on
                // Clear.
                m_CheckedDevices = value;
            }
        }
        #endregion
        #region  Method
        /// <summary>
        ///  Set the sting of CheckedDevices.
        /// </summary>
        /// <param name="deviceNameList"> Device name list separated by '|'. </param>
        private void UpdateCheckedDevices(string deviceNameList) {
            // A null value leaves the list as the caller's Clear left it, so assigning null
            // empties the checked devices.
            if(deviceNameList == null) {
                return;
            }
            // Splits on '|' with StringSplitOptions.None, so an empty string yields one empty name
            // and "a||b" yields an empty name between a and b.
            string[] splits = deviceNameList.Split(new string[] { "|" }, StringSplitOptions.None);
            for(int i = 0; i < splits.Length; i++) {
                m_CheckedDevices.Add(splits[i]);
            }
        }
        /// <summary>
        /// Update the browser control.
        /// </summary>
        private void UpdateBrowserControl(string deviceName) {
            // Clearing first makes Value a full replacement; without it, names from earlier
            // assignments would pile up in the list.
            m_CheckedDevices.Clear();
            UpdateCheckedDevices(deviceName);
            // Rebuilds the tree after the list is refilled, so subclasses adding nodes can read
            // the new CheckedDevices to set their check marks.
            UpdateBrowserControl();
        }
        /// <summary>
        /// Gets or sets value of the description of OutputDevice
        /// </summary>
        public override string Value { 
            get {
                return GetCheckedDevices();
            } 
            set {
                UpdateBrowserControl(value);
            } 
        }
        /// <summary>
        /// Gets checked device with text.
        /// </summary>
        /// <returns>Return a string using ", " as delimiter to show checked devices.</returns> 
        private string GetCheckedDevices() {
            StringBuilder devices = new StringBuilder();
            bool isFirstDevcie = true;
            // Only top-level nodes are read, so checked child nodes never appear in Value.
            foreach(TreeNode n in m_TreeView.Nodes) {
                if(n.Checked == false) {
                    continue;
                }
                if(isFirstDevcie == false) {
                    devices.Append(DescriptionSeparator);
                } else {
                    isFirstDevcie = false;
                }
                devices.Append(n.Text);
            }
            // Returns null rather than an empty string when nothing is checked; for nodes "A" and
            // "B" both checked the result is "A, B".
            return (devices.Length == 0 ? null : devices.ToString());
        }
        /// <summary>
        /// Handles MouseMove events for the tree view.
        /// </summary>
        /// <param name="sender"> Event source. </param>
        /// <param name="e"> Event arguments. </param>
        protected internal void OnMouseMove(object sender, MouseEventArgs e) {
            // Get the TreeNode at the current mouse position
            TreeNode node = m_TreeView.GetNodeAt(e.Location);
            if(node != null) {
                OutputDeviceProjectItem outputDeviceProjectItem = node.Tag as OutputDeviceProjectItem;
                if(outputDeviceProjectItem != null) {
                    // If the mouse is not within the text bounds of the node
                    if((e.X >= node.Bounds.Right) || (e.X <= node.Bounds.Left)) {
                        Description = this.DefaultDescription;
                        return;
                    }
                    Description = this.OutputDeviceDescription;
                    return;
                }
                // Any other tag type leaves the current description unchanged.
                IContact contact = node.Tag as IContact;
                if(contact != null) {
                    Description = this.OutputDeviceDescription;
                }
                return;
            }
            // Reached only when the pointer is over no node.
            Description = this.DefaultDescription;
        }
        /// <summary>
        /// Update this control with the output devices of the project.
        /// </summary>
        public void UpdateBrowserControl() {
            // Nodes are cleared even when the service is missing, leaving an empty tree rather
            // than stale devices.
            m_TreeView.Nodes.Clear();
            IDeviceManagerService deviceManagerService = ServiceContainerCF.GetServiceSafe<IDeviceManagerService>();
            if(deviceManagerService != null) {
                foreach(OutputDeviceProjectItem projectItem in deviceManagerService.OutputDeviceProjectItems) {
                    AddDevicesToTreeView(projectItem);
                }
            }
        }
        /// <summary>
        /// Adds a child to the child collection of the specified projectItem. 
        /// Usese for subclass to select some subitems to the tree view.
        /// </summary>
        /// <param name="projectItem"> Project item to be added to treeview. </param>
        protected virtual void AddDevicesToTreeView(OutputDeviceProjectItem projectItem) { }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if(disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion  Method
        #region Private Method
        /// <summary>
        /// This method is required to support the .NET Framework Designer. 
        /// Modifying the contents of this method with the code editor might cause errors in the Form Designer.
        /// Do not attempt to modify it.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // m_LinkLabel
            // 
            this.m_LinkLabel.Size = new System.Drawing.Size(
                m_LinkLabel.Size.Width - 19, m_LinkLabel.Size.Height);
            // 
            // DeviceBrowserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DeviceBrowserControl";
            this.ResumeLayout(false);
            // 
            // m_TreeView
            // 
            this.m_TreeView.CheckBoxes = true;
            this.m_TreeView.LineColor = System.Drawing.Color.Black;
            this.m_LinkLabel.ImageAlign = ContentAlignment.MiddleRight;
        }
        #endregion Private Method
    }
}
