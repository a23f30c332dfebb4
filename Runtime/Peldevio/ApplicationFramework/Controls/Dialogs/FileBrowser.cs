/*
 * Shows a modal dialog in which the user browses folders and files in a tree and picks one file.
 * The constructor builds the drawn controls first, then the tree view over the drawn rectangle,
 * then the button texts and handlers. Callers set RootFolders and Filters before the form loads.
 * On load the tree is filled from the root folders, and each folder node is filled only when it is
 * expanded. OK stores the selected node's path in SelectedFile if it names an existing file,
 * Cancel clears it, and both close the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Button = Peldevio.ApplicationFramework.Controls.Controls.Button;
using Label = Peldevio.ApplicationFramework.Controls.Controls.Label;

namespace Peldevio.ApplicationFramework.Controls.Dialogs
{
    /// <summary>
    /// Simple Filebrowser
    /// </summary>
    public class FileBrowser : DialogForm
    {
        /// <summary>
        /// Not created with the other controls; InitializeFilesTreeView builds it and sizes it to
        /// rectangleCF.
        /// </summary>
        private TreeView filesTreeView;

        /// <summary>
        /// Each entry is a folder path; with one entry its contents form the top level, and with
        /// more each entry becomes an expandable node.
        /// </summary>
        private List<string> rootFolders;
        /// <summary>
        /// Search patterns passed to Directory.GetFiles; an empty list means every file is listed.
        /// </summary>
        private List<string> filters;

        /// <summary>
        /// Stays empty unless OK is clicked while the node of an existing file is selected.
        /// </summary>
        private string selectedFile = string.Empty;

        private IContainer components;
        private Button btCancel;
        private Button btOk;

        private Label titleLabel;

        /// <summary>
        /// Only drawn; its bounds give the tree view's position and size.
        /// </summary>
        private RectangleCF rectangleCF;

        /// <summary>
        /// Gets or sets the root folders.
        /// </summary>
        /// <value>The root folders.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public List<string> RootFolders
        {
            get
            {
                return rootFolders;
            }
            set
            {
                // Read when the form loads, so a null list makes loading throw; the constructor
                // starts it as an empty list.
                rootFolders = value;
            }
        }

        /// <summary>
        /// Gets or sets the filters.
        /// </summary>
        /// <value>The filters.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public List<string> Filters
        {
            get
            {
                return filters;
            }
            set
            {
                // Read on every folder listing, so a change between expansions affects only the
                // listings made afterwards.
                filters = value;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="FileBrowser"/> class.
        /// </summary>
        public FileBrowser()
        {
            // Must come first: InitializeFilesTreeView reads rectangleCF, which is only assigned
            // in OnInitializeComponent.
            InitializeComponent();
            InitializeFilesTreeView();
            InitDialogButtons();
            registerEvent();

            RootFolders = new List<string>();
            Filters = new List<string>();

            var imageList = new ImageList();
            // This image sits at index 0, the index that folder nodes use.
            imageList.Images.Add(Resources.Resources.esx);

            filesTreeView.ImageList = imageList;

        }

        private void registerEvent()
        {
            btOk.Click += btOk_Click;
            btCancel.Click += btCancel_Click;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        private void InitDialogButtons()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FileBrowser));
            // Looks up the English resource text, then passes it through the translation lookup so
            // the button shows the current language.
            btCancel.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("btCancel.Text", MultiLanguageCFExtension.EnglishCulture));
            btOk.Text = MultiLanguageCFExtension.GetTranslation(resources.GetString("btOk.Text", MultiLanguageCFExtension.EnglishCulture));
            MultiLanguageCFExtension.ApplyResourcesOnForm(this);
        }

        /// <summary>
        /// Applies the language.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void ApplyLanguage()
        {
            // Rebuilds the button texts in the new language before the base class applies the
            // rest.
            InitDialogButtons();
            base.ApplyLanguage();
        }

        private void InitializeFilesTreeView()
        {
            this.filesTreeView = new System.Windows.Forms.TreeView();
            // 
            // filesTreeView
            // 
            this.filesTreeView.Left = rectangleCF.Left;
            this.filesTreeView.Top = rectangleCF.Top;
            this.filesTreeView.Width = rectangleCF.Width;
            this.filesTreeView.Height = rectangleCF.Height;
            this.filesTreeView.Name = "filesTreeView";
            // Folder contents are loaded lazily in this handler, not when the nodes are created.
            this.filesTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.filesTreeView_BeforeExpand);
            this.filesTreeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.filesTreeView_KeyDown);
            this.Controls.Add(this.filesTreeView);
        }

        /// <summary>
        /// Create the Dialog Form
        /// </summary>
        /// <param name="windowName">Name of the window.</param>
        public FileBrowser(string windowName)
            : this()
        {
            titleLabel.Text = windowName;
        }

        /// <summary>
        /// Gets the selected file.
        /// </summary>
        /// <value>The selected file.</value>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string SelectedFile
        {
            get
            {
                return selectedFile;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Clears any result from an earlier showing, so a dialog closed without OK reports no
            // file.
            selectedFile = string.Empty;

            LoadFileSystemData();

            base.OnLoad(e);
        }

        protected override FontObject HeaderObject
        {
            get
            {
                return titleLabel;
            }
        }

        private void LoadFileSystemData()
        {
            // Example: RootFolders {"C:\Data"} lists the subfolders and files of C:\Data directly.
            // Two roots give two collapsed nodes, each named by the last part of its path. No
            // roots leave the tree empty.
            if (RootFolders.Count == 1)
            {
                LoadSubDirectories(RootFolders[0], filesTreeView.Nodes);
            }
            else
            {
                foreach (string folder in RootFolders)
                {
                    filesTreeView.Nodes.Add(CreateDirectoryNode(folder));
                }
            }
        }

        private TreeNode CreateDirectoryNode(string rootFolder)
        {
            TreeNode directoryNode = this.CreateNode(rootFolder);
            // An empty placeholder child makes the tree show an expand mark before the folder is
            // read; BeforeExpand replaces it.
            directoryNode.Nodes.Add(string.Empty);
            directoryNode.ImageIndex = 0;
            directoryNode.SelectedImageIndex = 0;
            return directoryNode;
        }

        private TreeNode CreateNode(string rootFolder)
        {
            // Tag holds the full path, which the expand and OK handlers read back; Text shows only
            // the last part.
            return new TreeNode
            {
                Tag = rootFolder,
                Text = Path.GetFileName(rootFolder),
                ImageIndex = 1,
                SelectedImageIndex = 1,
            };
        }

        private void filesTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            string folderName = e.Node.Tag.ToString();

            // A folder that has since been removed cannot be expanded, and its placeholder
            // remains.
            if (!Directory.Exists(folderName))
            {
                e.Cancel = true;
                return;
            }

            // Clearing removes the placeholder, and on re-expansion the previous children, so each
            // expansion reads the folder again from disk.
            e.Node.Nodes.Clear();
            LoadSubDirectories(folderName, e.Node.Nodes);

        }

        private void LoadSubDirectories(string path, TreeNodeCollection tnc)
        {
            if (!Directory.Exists(path))
            {
                return;
            }

            // Folders are added before files, so within a node the subfolders come first.
            string[] subDirectory = Directory.GetDirectories(path);

            for (int i = 0; i < subDirectory.Length; i++)
            {
                string current = subDirectory[i];
                tnc.Add(CreateDirectoryNode(Path.Combine(path, current)));
            }

            foreach (string current in GetLastDirectoryParts(path))
            {
                tnc.Add(CreateNode(Path.Combine(path, current)));
            }

        }

        private List<string> GetLastDirectoryParts(string path)
        {
            List<string> directories = new List<string>();

            // With no filters every file is returned. Otherwise each pattern is queried in turn
            // and the results are appended, so a file matching two patterns, such as a.txt with
            // "*.txt" and "a*", appears twice.
            if (Filters.Count == 0)
            {
                directories.AddRange(Directory.GetFiles(path));
            }
            else
            {
                foreach (string filter in Filters)
                {
                    directories.AddRange(Directory.GetFiles(path, filter));
                }
            }

            return directories;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            TreeNode currentSelectedNode = filesTreeView.SelectedNode;

            if (currentSelectedNode != null)
            {

                // A selected folder node, or a path deleted since it was listed, leaves
                // selectedFile empty, yet the dialog still closes.
                if (File.Exists(currentSelectedNode.Tag.ToString()))
                {
                    selectedFile = currentSelectedNode.Tag.ToString();
                }

            }

            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // Cleared explicitly because both buttons close the form the same way and only this
            // value tells the caller which was used.
            selectedFile = string.Empty;
            Close();
        }

        private void filesTreeView_KeyDown(object sender, KeyEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose call, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the buttons, the title and the 276 by 180 rectangle at (12, 35) inside a 300 by
        /// 270 popup. The buttons share Top 222 and width 97, with OK at Left 85 and Cancel at Left
        /// 192, below the rectangle, which ends at 215.
        /// </summary>
        protected override void OnInitializeComponent()
        {
          
            this.components = new System.ComponentModel.Container();
            this.btCancel = new Button();
            this.btOk = new Button();
            this.titleLabel = new Label();
            this.rectangleCF = new RectangleCF();
            ((System.ComponentModel.ISupportInitialize)(this.btCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btOk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleLabel)).BeginInit();
            this.SuspendLayout();
            //
            // btCancel
            // 
            this.btCancel.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Horizontal);
            this.btCancel.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this.btCancel.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.btCancel.FontSizePixels = 12;
            this.btCancel.Foreground = Color.FromArgb(255, 255, 255);
            this.btCancel.Height = 40;
            this.btCancel.IndicatorMargin = null;
            this.btCancel.Left = 192;
            this.btCancel.Name = "btCancel";
            this.btCancel.ScreenOwnerName = "FileBrowser";
            this.btCancel.SymbolIntervalMapper = new SymbolIntervalMapper();
            this.btCancel.TextHeight = 14;
            this.btCancel.TextValue = 0D;
            this.btCancel.TextWidth = 91;
            this.btCancel.Top = 222;
            this.btCancel.Value = 0D;
            this.btCancel.Width = 97;
            //
            // btOk
            // 
            this.btOk.Background = new BrushCF(Color.FromArgb(127, 127, 127), Color.FromArgb(0, 0, 0), FillDirection.Horizontal);
            this.btOk.BorderBrush = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this.btOk.BorderThickness = new ThicknessCF(1D, 1D, 1D, 1D);
            this.btOk.FontSizePixels = 12;
            this.btOk.Foreground = Color.FromArgb(255, 255, 255);
            this.btOk.Height = 40;
            this.btOk.IndicatorMargin = null;
            this.btOk.Left = 85;
            this.btOk.Name = "btOk";
            this.btOk.ScreenOwnerName = "FileBrowser";
            this.btOk.SymbolIntervalMapper = new SymbolIntervalMapper();
            this.btOk.TextHeight = 14;
            this.btOk.TextValue = 0D;
            this.btOk.TextWidth = 91;
            this.btOk.Top = 222;
            this.btOk.Value = 0D;
            this.btOk.Width = 97;
            // 
            // titleLabel
            // 
            this.titleLabel.FontSizePixels = 22;
            this.titleLabel.Foreground = Color.FromArgb(255, 255, 255);
            this.titleLabel.Height = 21;
            this.titleLabel.Left = 4;
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.ScreenOwnerName = "FileBrowser";
            this.titleLabel.Top = 2;
            this.titleLabel.Width = 28;
            //
            // rectangleCF
            // 
            this.rectangleCF.BitmapEffect = new BitmapEffectCF();
            this.rectangleCF.Fill = new BrushCF(Color.FromArgb(70, 130, 180), Color.Empty, FillDirection.None);
            this.rectangleCF.Height = 180;
            this.rectangleCF.Left = 12;
            this.rectangleCF.Name = "filebrowserRectangle";
            this.rectangleCF.ScreenOwnerName = "FileBrowser";
            this.rectangleCF.Stroke = new BrushCF(Color.FromArgb(0, 0, 0), Color.Empty, FillDirection.None);
            this.rectangleCF.Top = 35;
            this.rectangleCF.Width = 276;
            this.DrawingPrimitives.Add(this.btCancel);
            this.DrawingPrimitives.Add(this.btOk);
            this.DrawingPrimitives.Add(this.titleLabel);
            //
            // FileBrowser
            //             
            this.BorderStyle = ScreenBorderStyle.RaisedOutset;
            this.Background = new BrushCF(Color.FromArgb(0, 114, 188), Color.FromArgb(86, 188, 255), FillDirection.LeftUpDiagonal);
            this.ClientSize = new System.Drawing.Size(300, 270);
            this.ControlBox = false;
            this.DrawingPrimitives.Add(this.rectangleCF);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.InstanceName = null;
            this.Location = new System.Drawing.Point(0, 0);
            this.ModalScreen = true;
            this.Name = "FileBrowser";
            this.PopupScreen = true;
            this.ScreenID = null;
            this.ScreenTitle = "";
            this.StyleName = "FileBrowser";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            ((System.ComponentModel.ISupportInitialize)(this.btCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btOk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.titleLabel)).EndInit();
            this.ResumeLayout(false);

        }

    }

}
