/*
 * A Windows Forms user control that lets the user choose a backup file to restore and shows the
 * current choice. The button's click handler opens a dedicated dialog on Windows CE, or a file
 * selector form elsewhere, and both write into the shared RestoreFileTarget held in Selection.
 * After each click, and whenever Selection is assigned, UpdateView refreshes the button, text
 * boxes, label and parent visibility from that model and raises ViewUpdated. Selection and Parent
 * are read without null checks, so both must be set before the control is shown or clicked.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.StorageSelector;
using Peldevio.ApplicationFramework.Common.Runtime;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    public class DatabaseRestoreSelectionControl : System.Windows.Forms.UserControl
    {
        RestoreFileTarget model;
        /// <summary>
        /// Backing delegate for ViewUpdated, changed only through the explicit add and remove
        /// accessors and invoked at the end of UpdateView.
        /// </summary>
        EventHandler viewUpdated;

        public event System.EventHandler ViewUpdated
        {
            add { viewUpdated = (EventHandler)Delegate.Combine(viewUpdated, value); }
            remove { viewUpdated = (EventHandler)Delegate.Remove(viewUpdated, value); }
        }

        public DatabaseRestoreSelectionControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Assigning a model refreshes the view at once, so the control must already have a parent
        /// when this setter runs.
        /// </summary>
        internal RestoreFileTarget Selection
        {
            get 
            { 
                return model; 
            }
            set 
            { 
                model = value;
                UpdateView();
            }
        }

        /// <summary>
        /// UpdateView runs on both branches, so the view is refreshed even when the dialog was
        /// cancelled.
        /// </summary>
        private void SelectClick(object sender, EventArgs e)
        {
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                SelectClickCe();
            }
            else
            {
                DialogResult result = DialogResult.None;
                result = PickBackupFile(sender);
                RefreshDirectoryDisplayRestore(result);
            }
            UpdateView();
        }

        /// <summary>
        /// The start folder is the root directory of a locally hosted storage provider when one is
        /// configured, with a null root becoming an empty string; otherwise it is the common
        /// application data folder.
        /// </summary>
        private DialogResult PickBackupFile(object sender)
        {
            var projectStorage = PeldevioApplication.ProjectStorageProviderSettings as global::Peldevio.ApplicationFramework.Storage.Settings.ILocallyHostedStorageProviderSettings;
            string currentDirectory = projectStorage == null
                ? GlobalsBase.Environment.Application.CommonApplicationData
                : projectStorage.RootDirectory ?? string.Empty;

            // The filter is "SelectableExact" only when the sender is a Button whose text equals
            // the translation of "..."; any other sender gets "SelectableAll".
            string selectionType = sender is Button senderButton && senderButton.Text == MultiLanguageCFExtension.GetTranslation("...") ? "SelectableExact" : "SelectableAll";

            using (var form = new FileSelectorForm(currentDirectory))
            {
                form.FileFilters = selectionType;
                form.BringToFront();
                form.CenterOnScreen();

                var result = form.ShowDialog();

                if (result == DialogResult.OK)
                {
                    string chosen = form?.SelectedFilePath;

                    // An OK with an empty or whitespace-only path leaves the model unchanged.
                    if (!string.IsNullOrWhiteSpace(chosen))
                    {
                        Selection.FilePath = chosen;

                        Selection.ValidateSchema();
                    }
                }

                return result;
            }
        }

        private void RefreshDirectoryDisplayRestore(DialogResult dialogResult)
        {
            if (dialogResult != DialogResult.OK)
            {
                return;
            }

            // Runs only after OK; if the model still reports a pending restore, the user is asked
            // whether to drop it, Yes clears FilePath and No keeps it.
            if (Selection.IsRestorePending)
            {
                var result = MessageBox.Show(MultiLanguageCFExtension.GetTranslation(BackupDatabasesResources.DatabaseRestoreSelectionControl_Remove_existing_file_selection), MultiLanguageCFExtension.GetTranslation(BackupDatabasesResources.DatabaseRestoreSelectionControl_Remove_selection), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                if (result == DialogResult.Yes)
                {
                    Selection.FilePath = null;
                }
            }
        }

        private void SelectClickCe()
        {
            // The dialog receives the same model instance, so any change it makes is picked up by
            // the UpdateView call that follows in SelectClick.
            using (DatabaseRestoreFileSelectionDialog fileSelectionDialog = new(Selection))
            {
                fileSelectionDialog.Owner = GetOwnerForm();
                fileSelectionDialog.ShowDialog();
            }
        }

        private void UpdateView()
        {
            // The whole parent container is hidden while nothing is selected.
            Parent.Visible = Selection.IsSelected;

            selectDatabasePanel.Text = Selection.MainFilename;
            // Leaves 100 pixels for the button side, so a 145-pixel panel gives a 45-pixel label.
            fileNameLabel.Width = fileSelectionPanel.Width - 100;

            if (Selection.IsRestorePending)
            {
                var directoryEntry = Selection.Selection.FindLocationByPrefix(Selection.FilePath);
                directoryOrFileNameTextBox.Text = directoryEntry != null ? directoryEntry.DisplayName : Path.GetDirectoryName(Selection.FilePath);
                directoryOrFileNameTextBox.Text = string.Empty;
                fileNameTextBox.Text = Path.GetFileName(Selection.FilePath);

                // The prompt label is hidden while a file is shown and reappears in the else
                // branch once both boxes are cleared.
                fileNameLabel.Visible = false;
            }
            else
            {
                fileNameTextBox.Text = string.Empty;
                directoryOrFileNameTextBox.Text = string.Empty;
                fileNameLabel.Visible = true;
            }

            viewUpdated?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Walks up to the topmost control; returns null when that control is not a Form, such as
        /// before the control is placed on one.
        /// </summary>
        Form GetOwnerForm()
        {
            Control root = this;

            while (root.Parent != null)
            {
                root = root.Parent;
            }

            return root as Form;
        }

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
            this.selectDatabasePanel = new System.Windows.Forms.Button();
            this.selectDatabaseOuterPanel = new System.Windows.Forms.Panel();
            this.fileSelectionPanel = new System.Windows.Forms.Panel();
            this.fileSelectionInnerPanel = new System.Windows.Forms.Panel();
            this.fileSelectionSinglePanel = new System.Windows.Forms.Panel();
            this.paddingPanel = new System.Windows.Forms.Panel();
            this.spacerPanel = new System.Windows.Forms.Panel();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.directoryOrFileNameTextBox = new System.Windows.Forms.TextBox();
            this.fileNameLabel = new System.Windows.Forms.Label();
            this.selectDatabaseOuterPanel.SuspendLayout();
            this.fileSelectionPanel.SuspendLayout();
            this.fileSelectionInnerPanel.SuspendLayout();
            this.fileSelectionSinglePanel.SuspendLayout();
            this.SuspendLayout();

            // Select Database button
            this.selectDatabasePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.selectDatabasePanel.Location = new System.Drawing.Point(6, 3);
            this.selectDatabasePanel.Name = "selectDatabasePanel";
            this.selectDatabasePanel.Size = new System.Drawing.Size(113, 40);
            this.selectDatabasePanel.TabIndex = 0;
            this.selectDatabasePanel.Text = MultiLanguageCFExtension.GetTranslation(BackupDatabasesResources.NonVolatileSimple);
            this.selectDatabasePanel.Click += new EventHandler(this.SelectClick);

            // Select Database outer panel
            this.selectDatabaseOuterPanel.Controls.Add(this.selectDatabasePanel);
            this.selectDatabaseOuterPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectDatabaseOuterPanel.Location = new System.Drawing.Point(149, 0);
            this.selectDatabaseOuterPanel.Name = "selectDatabaseOuterPanel";
            this.selectDatabaseOuterPanel.Size = new System.Drawing.Size(123, 46);

            // Selection panel
            this.fileSelectionPanel.Controls.Add(this.fileSelectionInnerPanel);
            this.fileSelectionPanel.Controls.Add(this.fileSelectionSinglePanel);
            this.fileSelectionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileSelectionPanel.Location = new System.Drawing.Point(4, 0);
            this.fileSelectionPanel.Name = "selectionPanel";
            this.fileSelectionPanel.Size = new System.Drawing.Size(145, 46);

            // filename panel
            this.fileSelectionInnerPanel.Controls.Add(this.fileNameTextBox);
            this.fileSelectionInnerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fileSelectionInnerPanel.Location = new System.Drawing.Point(0, 26);
            this.fileSelectionInnerPanel.Name = "fileSelectionInnerPanel";
            this.fileSelectionInnerPanel.Size = new System.Drawing.Size(145, 20);

            // directory panel
            this.fileSelectionSinglePanel.Controls.Add(this.directoryOrFileNameTextBox);
            this.fileSelectionSinglePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileSelectionSinglePanel.Location = new System.Drawing.Point(0, 0);
            this.fileSelectionSinglePanel.Name = "fileSelectionSinglePanel";
            this.fileSelectionSinglePanel.Size = new System.Drawing.Size(145, 26);

            //// paddingPanel
            this.paddingPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.paddingPanel.Location = new System.Drawing.Point(0, 0);
            this.paddingPanel.Name = "leftPaddingPanel";
            this.paddingPanel.Size = new System.Drawing.Size(4, 46);

            // spacerPanel
            this.spacerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.spacerPanel.Location = new System.Drawing.Point(0, 46);
            this.spacerPanel.Name = "rightSpacerPanel";
            this.spacerPanel.Size = new System.Drawing.Size(272, 8);

            // Filename text box
            this.fileNameTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.fileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.fileNameTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.fileNameTextBox.Location = new System.Drawing.Point(0, 0);
            this.fileNameTextBox.Name = "fileSelectionOuterPanel";
            this.fileNameTextBox.ReadOnly = true;
            this.fileNameTextBox.Size = new System.Drawing.Size(145, 23);
            this.fileNameTextBox.TabIndex = 1;
            this.fileNameTextBox.Text = "";

            // Directory text box
            this.directoryOrFileNameTextBox.BackColor = System.Drawing.SystemColors.Control;
            this.directoryOrFileNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.directoryOrFileNameTextBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.directoryOrFileNameTextBox.Location = new System.Drawing.Point(0, 3);
            this.directoryOrFileNameTextBox.Name = "directoryOrFileNameTextBox";
            this.directoryOrFileNameTextBox.ReadOnly = true;
            this.directoryOrFileNameTextBox.Size = new System.Drawing.Size(145, 23);
            this.directoryOrFileNameTextBox.TabIndex = 2;
            this.directoryOrFileNameTextBox.Text = "";

            //// File selection first label
            this.fileNameLabel.Location = new System.Drawing.Point(1, 15);
            this.fileNameLabel.Name = "fileSelectionLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(139, 20);
            this.fileNameLabel.Text = MultiLanguageCFExtension.GetTranslation(BackupDatabasesResources.DatabaseRestoreSelectionControl_SelectDatabaseFile);

            //// RestoreDatabaseSelectionControl 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.fileNameLabel);
            this.Controls.Add(this.fileSelectionPanel);
            this.Controls.Add(this.selectDatabaseOuterPanel);
            this.Controls.Add(paddingPanel);
            this.Controls.Add(spacerPanel);
            this.Name = "restoreDatabaseSelectionControl";
            this.Size = new System.Drawing.Size(272, 54);

            this.selectDatabaseOuterPanel.ResumeLayout(false);
            this.fileSelectionPanel.ResumeLayout(false);
            this.fileSelectionInnerPanel.ResumeLayout(false);
            this.fileSelectionSinglePanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Although named as a panel this is the select button, and UpdateView replaces its initial
        /// translated text with the model's MainFilename.
        /// </summary>
        private System.Windows.Forms.Button selectDatabasePanel;
        private System.Windows.Forms.Panel selectDatabaseOuterPanel;
        private System.Windows.Forms.Panel fileSelectionPanel;
        private System.Windows.Forms.Panel fileSelectionInnerPanel;
        private System.Windows.Forms.Panel fileSelectionSinglePanel;
        private System.Windows.Forms.Panel paddingPanel;
        private System.Windows.Forms.Panel spacerPanel;
        private System.Windows.Forms.TextBox directoryOrFileNameTextBox;
        private System.Windows.Forms.TextBox fileNameTextBox;
        private System.Windows.Forms.Label fileNameLabel;
        private System.ComponentModel.IContainer components;
    }
}
