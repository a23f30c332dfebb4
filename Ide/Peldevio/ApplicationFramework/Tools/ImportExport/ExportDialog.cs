/*
 * Export dialog built on the shared ImportExportDialog form. It passes the column names and
 * options to the base class and adds only export-specific behaviour. The browse button opens a
 * save-file dialog whose filter, start folder and default extension come from the base class and
 * the stored options. An OK result writes the chosen path back to the base Filename. Assigning
 * ExportModules hands the list to the base class to fill the module combo box, and changing the
 * selection there enables or disables the separator combo box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ExportDialog : ImportExportDialog
    {
        #region Fields

        /// <summary>
        /// Set only by the second constructor; OpenBrowser reads its CurrentPath as the starting
        /// folder, so browsing relies on options having been passed in.
        /// </summary>
        IImportExportOptions _exportOptions;

        List<IExportModule> _exportModules;

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected System.Windows.Forms.SaveFileDialog saveFileDialog;
  
        #region Properties

        public List<IExportModule> ExportModules
        {
            get { return _exportModules; }
            set
            {
                _exportModules = value;

                // Setting the property both stores the list and hands it to the base class to show
                // as the module choices.
                AddImportExportModules(_exportModules);
            }
        }

        #endregion

        #region Constractors and Destructor

        public ExportDialog()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public ExportDialog(String[] properties, IImportExportOptions exportOptions, Boolean hideColumnSelection = false)
            :base(properties, exportOptions)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            _exportOptions = exportOptions;

            // Runs after InitializeComponent so these layout changes are applied on top of the
            // resource-driven layout.
            if (hideColumnSelection == true)
            {
                HideColumnSelection();
            }
        }

        /// <summary>
        /// Hides the column list, its label and the up/down buttons. It then lets the group box and
        /// the form grow and shrink to fit the remaining controls, and anchors the two combo boxes
        /// and the file name box left and right so they stretch with the form's width.
        /// </summary>
        private void HideColumnSelection()
        {
            this.groupBoxColumns.AutoSize = true;
            this.buttonUp.Visible = false;
            this.buttonDown.Visible = false;
            this.labelColums.Visible = false;
            this.listView.Visible = false;
            this.AutoSize = true;
            this.comboBoxImportExportModules.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.textBoxFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxColumns.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.comboBoxSeparators.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        }

        #endregion

        #region Methods

        void OnBrowseButtonClicked(Object sender, EventArgs e)
        {
            OpenBrowser();
        }

        void OpenBrowser()
        {
            // The file-type filter from the base class comes first and the all-files entry is
            // appended after it.
            this.saveFileDialog.Filter = GetFileDialogFilter() + ApplicationConst.FilterAllFiles;
            this.saveFileDialog.InitialDirectory = _exportOptions.CurrentPath;
            this.saveFileDialog.DefaultExt = this.GetDefaultFileExtension();

            // On cancel the current Filename is left as it was; RestoreDirectory, set in
            // InitializeComponent, restores the working directory after the dialog closes.
            if (this.saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            this.Filename = this.saveFileDialog.FileName;
        } 

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportDialog));
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBoxColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            // 
            // groupBoxColumns
            // 
            resources.ApplyResources(this.groupBoxColumns, "groupBoxColumns");
            // 
            // buttonImportExport
            // 
            resources.ApplyResources(this.buttonImportExport, "buttonImportExport");
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Click += new System.EventHandler(this.OnBrowseButtonClicked);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            // 
            // labelColums
            // 
            resources.ApplyResources(this.labelColums, "labelColums");
            // 
            // comboBoxSeparators
            // 
            resources.ApplyResources(this.comboBoxSeparators, "comboBoxSeparators");
            // 
            // labelSeparator
            // 
            resources.ApplyResources(this.labelSeparator, "labelSeparator");
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Text = "";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // comboBoxImportExportModules
            // 
            resources.ApplyResources(this.comboBoxImportExportModules, "comboBoxImportExportModules");
            this.comboBoxImportExportModules.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // ExportDialog
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "ExportDialog";
            this.groupBoxColumns.ResumeLayout(false);
            this.groupBoxColumns.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // The separator choice stays enabled only while the selected module reports that it
            // supports a separator.
            comboBoxSeparators.Enabled = SelectedImportExportModule.SupportSeparator;
        }

        #endregion
    }
}
