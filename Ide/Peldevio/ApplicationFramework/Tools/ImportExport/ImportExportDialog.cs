namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Summary description for ImportExportDialog.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Not applicable.")]
    public class ImportExportDialog : Form
    {
        protected System.Windows.Forms.TextBox textBoxFileName;
        protected System.Windows.Forms.GroupBox groupBoxColumns;
        protected System.Windows.Forms.Button buttonImportExport;
        protected System.Windows.Forms.Button buttonBrowse;
        protected System.Windows.Forms.Button buttonUp;
        protected System.Windows.Forms.ListView listView;
        protected System.Windows.Forms.Label labelFileName;
        protected System.Windows.Forms.Label labelColums;
        protected System.Windows.Forms.ComboBox comboBoxSeparators;
        protected System.Windows.Forms.Label labelSeparator;
        protected System.Windows.Forms.Button buttonDown;
        protected System.Windows.Forms.Button buttonCancel;
        protected System.Windows.Forms.ComboBox comboBoxImportExportModules;
        public System.Windows.Forms.Label labelImportExportModule;

        private IImportExportOptions options;
        private string separator;
        private List<string> columns = new List<string>();

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string Filename
        {
            get
            {
                return this.textBoxFileName.Text;
            }

            set
            {
                this.textBoxFileName.Text = value;
            }
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportDialog"/> class.
        /// </summary>
        public ImportExportDialog()
        {
            this.InitializeComponent();
            // The branding icon is optional; without the service the form keeps the icon from its
            // resources.
            var brandService = ServiceContainerCF.GetServiceSafe<IBrandService>();
            if (brandService != null)
            {
                this.Icon = brandService.Icon;
            }
        }
          
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportExportDialog"/> class.
        /// </summary>
        /// <param name="properties">The properties.</param>
        /// <param name="exportOptions">The export options.</param>
        public ImportExportDialog(string[] properties, IImportExportOptions exportOptions) 
            : this()
        {
            // Properties are added before options is assigned; adding checked items raises
            // ItemChecked, which calls EnableControls without touching options.
            this.AddProperties(properties);
            this.options = exportOptions;
        }

        /// <summary>
        /// Gets or sets the separator.
        /// </summary>
        /// <value>The separator.</value>
        public string Separator
        {
            get
            {
                return this.separator;
            }

            set
            {
                this.separator = value;
            }
        }

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>The columns.</value>
        public List<string> Columns
        {
            get
            {
                return this.columns;
            }

            set
            {
                this.columns = value;
            }
        }       
        
        /// <summary>
        /// Gets the selected import export module.
        /// </summary>
        /// <value>The selected import export module.</value>
        public IImportExportModule SelectedImportExportModule
        {
            get
            {
                return this.GetSelectedImportExportModule();
            }
        }

        /// <summary>
        /// Gets the selected import export module.
        /// </summary>
        /// <returns>The selected import export module.</returns>
        protected IImportExportModule GetSelectedImportExportModule()
        {
            return (IImportExportModule)this.comboBoxImportExportModules.SelectedItem;
        }

        /// <summary>
        /// Gets the filter for the file dialog.
        /// </summary>     
        /// <returns> The filter for the file dialog.</returns>
        protected virtual string GetFileDialogFilter()
        {
            // A trailing '|' is removed because a filter string ending in a separator is rejected
            // by the file dialog.
            return this.GetSelectedImportExportModule().FileDialogFilter.TrimEnd('|');
        }
        
        /// <summary>
        /// Gets the default file extension.
        /// </summary>   
        /// <returns> The default file extension.</returns>
        protected virtual string GetDefaultFileExtension()
        {
            return this.GetSelectedImportExportModule().FileExtension;
        }

        /// <summary>
        /// Gets the file dialog title.
        /// </summary>   
        /// <returns> The file dialog title.</returns>
        protected virtual string GetFileDialogTitle()
        {
            return this.GetSelectedImportExportModule().FileDialogTitle;
        }

        /// <summary>
        /// Event handler of this.textBoxFileName TextChanged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TextBoxTextChanged(object sender, EventArgs e)
        {
           // Every edit that leaves a non-empty file name without invalid path characters stores
           // its directory in the shared options, so a partial or rooted path updates CurrentPath
           // as the user types.
           string fileName = ((TextBox)sender).Text;
           if (!string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidPathChars()) < 0)
           {
               this.options.CurrentPath = Path.GetDirectoryName(fileName);
           }

           this.EnableControls();
        }
                
        /// <summary>
        /// Adds the default file extension.
        /// </summary> 
        private void AddDefaultFileExtension()
        {
            // Only a name with no extension gets the default file extension; a name that already
            // has any extension is kept as typed.
            if (string.IsNullOrEmpty(Path.GetExtension(this.Filename)))
            {
                this.Filename = Path.ChangeExtension(this.Filename, this.GetDefaultFileExtension());
            }
        }

        /// <summary>
        /// Adds the export modules to the combo box.
        /// </summary>   
        /// <param name="importExportModules">The export modules.</param>
        protected void AddImportExportModules(ICollection importExportModules)
        {
            this.comboBoxImportExportModules.Items.Clear();

            foreach (IImportExportModule importExportModule in importExportModules)
            {
                this.comboBoxImportExportModules.Items.Add(importExportModule);
            }
            
            // Restores the module the user picked last time from the shared options; the index
            // must be valid for the list just added, or the assignment throws.
            this.comboBoxImportExportModules.SelectedIndex = this.options.SelectedModuleIndex;
            // Enable state depends on the selected module, so it is recomputed after the list is
            // rebuilt.
            this.EnableControls();
        }

        /// <summary>
        /// Setups the separator.
        /// </summary>    
        protected void SetupSeparator()
        {
            // Setup separator default value
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportExportDialog));
            // Maps the localized display text back to a separator character by comparing against
            // the same resource strings used to fill the combo box. If no entry matches, Separator
            // keeps its previous value.
            string selectedSeparator = this.comboBoxSeparators.SelectedItem.ToString();

            if (selectedSeparator == resources.GetString("Semicolon"))
            {
                this.Separator = ";";
            }
            else if (selectedSeparator == resources.GetString("Comma"))
            {
                this.Separator = ",";
            }
            else if (selectedSeparator == resources.GetString("Tab"))
            {
                this.Separator = "\t";
            }
        }
        
        /// <summary>
        /// Setups the columns.
        /// </summary>      
        private void SetupColumns()
        {
            // Columns is rebuilt from scratch on each confirmation and holds only checked items,
            // in their current list order.
            this.Columns.Clear();
            foreach (ListViewItem item in this.listView.CheckedItems)
            {
                this.Columns.Add(item.Text);
            }
        }

        /// <summary>
        /// Event handler of the dialog Load.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ImportExportDialogLoad(object sender, EventArgs e)
        {
            // Set the default value of the combo box for separator
            this.comboBoxSeparators.SelectedIndex = 0;

            // Enable disable up/down buttons
            if (this.listView.Items.Count <= 1)
            {
                // With zero or one column there is nothing to reorder; EnableControls may later
                // recompute these from the selection.
                this.buttonUp.Enabled = false;
                this.buttonDown.Enabled = false;
            }
        }

        /// <summary>
        /// Adds the properties.
        /// </summary>
        private void AddProperties(string[] properties)
        {            
            if (properties != null)
            {
                foreach (string property in properties)
                {
                    // Every column starts checked, so by default all columns are included in their
                    // given order.
                    this.listView.Items.Add(property).Checked = true;
                }
            }
        }

        /// <summary>
        /// Event handler of this.buttonUp Click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonUpClick(object sender, EventArgs e) 
        {
            this.MoveProperty(Direction.UP);
        }

        /// <summary>
        /// Event handler of buttonDown Click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonDownClick(object sender, EventArgs e)
        {
            this.MoveProperty(Direction.DOWN);
        }

        /// <summary>
        /// Moves the single selected column one slot up or down; column order in the list is the
        /// order SetupColumns later returns.
        /// </summary>
        private void MoveProperty(Direction direction)
        {
            // Only the first selected item is moved; CheckMoveUp and CheckMoveDown enable the
            // buttons only when exactly one item is selected.
            if (this.listView.SelectedItems[0] != null)
            {
                int selectedIndex = this.listView.SelectedItems[0].Index;
                // The bounds check keeps the first item from moving up and the last item from
                // moving down, so the insert index stays within 0..Count.
                if ((selectedIndex > 0 && direction == Direction.UP)
                    || (selectedIndex < this.listView.Items.Count - 1 && direction == Direction.DOWN))
                {
                    ListViewItem temp = this.listView.SelectedItems[0];
                    this.listView.Items.RemoveAt(selectedIndex);
                    int offset = GetDirectionNumber(direction);
                    // Inserting at selectedIndex - offset after the removal: UP gives offset 1, so
                    // an item at index 3 goes back in at 2; DOWN gives offset -1, so it goes in at
                    // 4, which is one past its old slot once the list has shrunk by one.
                    this.listView.Items.Insert(selectedIndex - offset, temp).Selected = true;
                }
            }
        }

        /// <summary>
        /// UP maps to 1 and DOWN to -1 because the result is subtracted from the index, not added.
        /// </summary>
        private int GetDirectionNumber(Direction direction)
        {
            return direction == Direction.UP ? 1 : -1;
        }

        /// <summary>
        /// Event handler of buttonOk Click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonOkClick(object sender, EventArgs e)
        {
            // Set the columns
            this.SetupColumns();

            // Set the separator
            this.SetupSeparator();

            // Check if the filename has an extension
            this.AddDefaultFileExtension();
        }

        /// <summary>
        /// Event handler of this.listView ItemChecked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ItemCheckedEventArgs"/> instance containing the event data.</param>
        private void ListView1ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Re-evaluated here because checking or unchecking can leave zero checked columns,
            // which disables the button for modules that edit columns.
            this.buttonImportExport.Enabled = this.CheckImportExportButton();
            this.EnableControls();
        }

        /// <summary>
        /// Event handler of this.listView ItemSelectionChanged.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ListViewItemSelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ListViewSelectedIndexChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.EnableControls();
        }
        
        /// <summary>
        /// Determines whether the movement up is allowed.
        /// </summary>    
        /// <returns>true for allowed, false otherwise</returns>
        private bool CheckMoveUp()
        {
            // Up is allowed only for a single selection that is not already first.
            if (this.listView.SelectedItems.Count == 1 && this.listView.SelectedItems[0].Index != 0)
            {
                return true;
            }

            return false; 
        }

        /// <summary>
        /// Determines whether the movement down is allowed.
        /// </summary>        
        /// <returns>true for allowed, false otherwise</returns>
        private bool CheckMoveDown()
        {
            // Down is allowed only for a single selection that is not already last.
            if (this.listView.SelectedItems.Count == 1 && this.listView.SelectedItems[0].Index != this.listView.Items.Count - 1)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Determines whether the file name is needed.
        /// </summary>      
        /// <returns>true for needed, false otherwise.</returns>
        private bool CheckFileNameSupport()
        {
            // Without a selected module, file name support is treated as off.
            var importExportModule = this.comboBoxImportExportModules.SelectedItem as IImportExportModule;
            if (importExportModule != null && importExportModule.SupportFileName)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the import/export button is enabled.
        /// </summary>      
        /// <returns>true for enabled, false otherwise</returns>
        private bool CheckImportExportButton()
        {
            // The button rule: a module must be selected; a file name is required only when the
            // module supports file names, and at least one checked column only when it supports
            // column editing. A module supporting neither is always allowed.
            var importExportModule = this.comboBoxImportExportModules.SelectedItem as IImportExportModule;
            if (importExportModule != null)
            {
                if (importExportModule.SupportFileName)
                {
                    if (importExportModule.SupportColumnEditing)
                    {
                        if (this.CheckAtLeastOneColumnChecked())
                        {
                            return !string.IsNullOrEmpty(this.textBoxFileName.Text);
                        }
                        else
                        {                    
                            return false;    
                        }
                    }
                    else
                    {
                        return !string.IsNullOrEmpty(this.textBoxFileName.Text);
                    }
                }
                else
                {
                    if (importExportModule.SupportColumnEditing)
                    {
                        return this.CheckAtLeastOneColumnChecked();    
                    }
                    else
                    {
                        return true;    
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Stops at the first checked item; an empty list gives false.
        /// </summary>
        private bool CheckAtLeastOneColumnChecked()
        {
            var atLeastOneColumnChecked = false;
            foreach (ListViewItem listViewItem in this.listView.Items)
            {
                if (listViewItem.Checked)
                {
                    atLeastOneColumnChecked = true;
                    break;
                }
            }

            return atLeastOneColumnChecked;
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the comboBoxImportExportModules control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ComboBoxImportExportModulesSelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the choice back into the options so the next dialog opened with the same
            // options starts on this module.
            this.options.SelectedModuleIndex = ((ComboBox)sender).SelectedIndex;
            this.EnableControls();
        }

        /// <summary>
        /// Enables the controls.
        /// </summary>
        private void EnableControls()
        {
            this.buttonUp.Enabled = this.CheckMoveUp();
            this.buttonDown.Enabled = this.CheckMoveDown();   
            // Browse and the text box follow the module's SupportFileName; with no module selected
            // both are disabled.
            this.buttonBrowse.Enabled = this.CheckFileNameSupport();
            this.textBoxFileName.Enabled = this.CheckFileNameSupport();
            this.buttonImportExport.Enabled = this.CheckImportExportButton();
            // Disabling the group also disables the separator combo and the up/down buttons inside
            // it.
            this.groupBoxColumns.Enabled = this.CheckColumnsSupported();
        }
        
        /// <summary>
        /// Determines whether columns are supported.
        /// </summary>       
        /// <returns>true for supported, false otherwise</returns>
        private bool CheckColumnsSupported()
        {
            var importExportModule = this.comboBoxImportExportModules.SelectedItem as IImportExportModule;
            // With no module selected, the columns group is disabled.
            if (importExportModule != null)
            {
                return importExportModule.SupportColumnEditing;
            }

            return false;
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if disposing.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; controls added to Controls are
            // disposed by the base Form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportExportDialog));
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxFileName = new System.Windows.Forms.TextBox();
            this.groupBoxColumns = new System.Windows.Forms.GroupBox();
            this.comboBoxSeparators = new System.Windows.Forms.ComboBox();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.labelColums = new System.Windows.Forms.Label();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonUp = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonImportExport = new System.Windows.Forms.Button();
            this.labelImportExportModule = new System.Windows.Forms.Label();
            this.comboBoxImportExportModules = new System.Windows.Forms.ComboBox();
            this.groupBoxColumns.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            // 
            // textBoxFileName
            // 
            resources.ApplyResources(this.textBoxFileName, "textBoxFileName");
            this.textBoxFileName.Name = "textBoxFileName";
            this.textBoxFileName.TextChanged += new System.EventHandler(this.TextBoxTextChanged);
            // 
            // groupBoxColumns
            // 
            resources.ApplyResources(this.groupBoxColumns, "groupBoxColumns");
            this.groupBoxColumns.Controls.Add(this.comboBoxSeparators);
            this.groupBoxColumns.Controls.Add(this.labelSeparator);
            this.groupBoxColumns.Controls.Add(this.labelColums);
            this.groupBoxColumns.Controls.Add(this.buttonUp);
            this.groupBoxColumns.Controls.Add(this.buttonDown);
            this.groupBoxColumns.Controls.Add(this.listView);
            this.groupBoxColumns.Name = "groupBoxColumns";
            this.groupBoxColumns.TabStop = false;
            // 
            // comboBoxSeparators
            // 
            resources.ApplyResources(this.comboBoxSeparators, "comboBoxSeparators");
            this.comboBoxSeparators.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSeparators.FormattingEnabled = true;
            this.comboBoxSeparators.Items.AddRange(new object[] {
            resources.GetString("Semicolon"),
            resources.GetString("Comma"),
            resources.GetString("Tab")});
            this.comboBoxSeparators.Name = "comboBoxSeparators";
            // 
            // labelSeparator
            // 
            resources.ApplyResources(this.labelSeparator, "labelSeparator");
            this.labelSeparator.Name = "labelSeparator";
            // 
            // labelColums
            // 
            resources.ApplyResources(this.labelColums, "labelColums");
            this.labelColums.Name = "labelColums";
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Name = "buttonDown";
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.ButtonDownClick);
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Name = "buttonUp";
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.ButtonUpClick);
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.CheckBoxes = true;
            this.listView.HideSelection = false;
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.List;
            this.listView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ListView1ItemChecked);
            this.listView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.ListViewSelectedIndexChanged);
            // 
            // labelFileName
            // 
            resources.ApplyResources(this.labelFileName, "labelFileName");
            this.labelFileName.Name = "labelFileName";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonImportExport
            // 
            resources.ApplyResources(this.buttonImportExport, "buttonImportExport");
            this.buttonImportExport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonImportExport.Name = "buttonImportExport";
            this.buttonImportExport.UseVisualStyleBackColor = true;
            this.buttonImportExport.Click += new System.EventHandler(this.ButtonOkClick);
            // 
            // labelImportExportModule
            // 
            resources.ApplyResources(this.labelImportExportModule, "labelImportExportModule");
            this.labelImportExportModule.Name = "labelImportExportModule";
            //
            // comboBoxImportExportModules
            // 
            resources.ApplyResources(this.comboBoxImportExportModules, "comboBoxImportExportModules");
            this.comboBoxImportExportModules.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxImportExportModules.FormattingEnabled = true;
            this.comboBoxImportExportModules.Name = "comboBoxImportExportModules";
            this.comboBoxImportExportModules.SelectedIndexChanged += new System.EventHandler(this.ComboBoxImportExportModulesSelectedIndexChanged);
            // 
            // ImportExportDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxImportExportModules);
            this.Controls.Add(this.labelImportExportModule);
            this.Controls.Add(this.buttonImportExport);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.groupBoxColumns);
            this.Controls.Add(this.textBoxFileName);
            this.Controls.Add(this.buttonBrowse);
            this.Name = "ImportExportDialog";
            this.Load += new System.EventHandler(this.ImportExportDialogLoad);
            this.groupBoxColumns.ResumeLayout(false);
            this.groupBoxColumns.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private enum Direction
        {
            UP,
            DOWN,
        }
    }
}
