/*
 * Runs a dialog that lists removable drives plus an application-data location, and reports the
 * chosen node's path through ExportPath. The constructor stores the display file name and data
 * path before InitializeComponent, which reads the file name for the title, and then fills the
 * combo box. Each fill or refresh rebuilds the node list, marks the active node and selects it.
 * The selection handler then copies that node's path and name into ExportPath and the label.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public partial class StorageSelectorForm : Form
    {
        private string _exportPath;
        private readonly string _fileNameToDisplay;
        private readonly string _appDataPath;

        public string ExportPath
        {
            get { return _exportPath; }
            private set { _exportPath = value; }
        }

        public StorageSelectorForm(string appDataPath, string fileNameToDisplay)
        {
            // Starts empty, so the first utility built in SetDrivesData gets an empty path.
            ExportPath = string.Empty;
            _fileNameToDisplay = fileNameToDisplay;
            _appDataPath = appDataPath;
            InitializeComponent();
            SetDrivesData();
        }

        protected Image SelectImage(Node node)
        {
            if (node.IconPath == "")
            {
                return m_DriveTypeImageList.Images["NoneDevice"];
            }

            // Usb gives image 0, SdCard 1, AppData 2, and any other type 0.
            var imageInx = node.NodeType == NodeType.Usb
                ? 0
                : node.NodeType == NodeType.SdCard
                    ? 1
                    : node.NodeType == NodeType.AppData
                        ? 2
                        : 0;
            // Falls back to image 0 when the list is too short, e.g. index 2 with only two images.
            var newImageInx = m_DriveTypeImageList.Images.Count > imageInx ? imageInx : 0;
            return m_DriveTypeImageList.Images[newImageInx];
        }

        private void SetDrivesData()
        {
            // On refresh this passes the path chosen so far.
            var removableDriveUtility = new RemovableDriveUtility(ExportPath);
            var nodes = removableDriveUtility.GetNodes();
            // The app-data node is appended after the drives, so it is always last.
            nodes.Add(NodeHelper.CreateAppDataNode(_appDataPath));
            removableDriveUtility.SelectActiveNode(nodes);
            m_RemovableDrivesComboBox.DataSource = nodes;
            if (nodes.Count > 0)
            {
                // Takes the first node flagged true; if none is, a null or false flag leaves the
                // first node selected.
                m_RemovableDrivesComboBox.SelectedItem = nodes.FirstOrDefault(a => a.IsSelected == true) ??
                                                         nodes.First();
            }
            else
            {
                m_ExportPathLabel.Text = TextsCF.ExportPathNotFoundText.GetTranslation();
            }
        }

        private void m_RemovableDrivesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedNode = (Node)m_RemovableDrivesComboBox.SelectedValue;
            if (selectedNode == null)
                return;

            ExportPath = selectedNode.FileSystemPath;
            m_ExportPathLabel.Text = string.Format(TextsCF.ExportPathText.GetTranslation(), selectedNode.Name);
        }
        
        private void m_RefreshButton_Click(object sender, EventArgs e)
        {
            SetDrivesData();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
