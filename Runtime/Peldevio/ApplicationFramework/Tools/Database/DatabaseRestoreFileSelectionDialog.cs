using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Database
{
  /// <summary>
  /// Lists the backup files of one database that the backup locations hold (location, file, date, size),
  /// so that one can be chosen for the restore, or none.
  /// </summary>
  internal sealed class DatabaseRestoreFileSelectionDialog : Form
  {
    private readonly RestoreFileTarget mSelection;

    internal DatabaseRestoreFileSelectionDialog(RestoreFileTarget selection)
    {
      MinimizeBox = false;
      MaximizeBox = false;
      InitializeComponent();

      mSelection = selection;
      FillFileList();
      BackupPaths.CenterFormOnScreen(this);
      m_OkButton.Click += OnOkClicked;
      m_DontRestoreButton.Click += OnDontRestoreClicked;
      m_CancelButton.Click += OnCancelClicked;
      m_FileList.SelectedIndexChanged += (sender, e) => m_OkButton.Enabled = m_FileList.SelectedItems.Count > 0;
      m_OkButton.Enabled = false;
    }

    /// <summary>
    /// One row per file of the database's name and a backup extension in each backup location that exists.
    /// </summary>
    private void FillFileList()
    {
      BackupPaths paths = mSelection.Selection;
      foreach (BackupPaths.BackupLocation location in paths.Entries.Where(location => Directory.Exists(location.FolderPath))) {
        foreach (string extension in paths.Extensions) {
          string filePath = Path.Combine(location.FolderPath, mSelection.NonVolatileFilename + extension);
          if (!File.Exists(filePath)) {
            continue;
          }

          var fileInfo = new FileInfo(filePath);
          var item = new ListViewItem(new[]
          {
            location.DisplayName,
            fileInfo.Name,
            fileInfo.LastWriteTime.ToString(CultureInfo.CurrentCulture),
            fileInfo.Length.ToString(CultureInfo.CurrentCulture)
          }) { Tag = filePath };
          m_FileList.Items.Add(item);
        }
      }
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
      mSelection.FilePath = (string)m_FileList.SelectedItems[0].Tag;
      mSelection.ValidateSchema();
      DialogResult = DialogResult.OK;
      Close();
    }

    private void OnDontRestoreClicked(object sender, EventArgs e)
    {
      mSelection.FilePath = null;
      DialogResult = DialogResult.OK;
      Close();
    }

    private void OnCancelClicked(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    private void InitializeComponent()
    {
      m_FileList = new ListView();
      var buttonPanel = new Panel();
      m_OkButton = new Button();
      m_DontRestoreButton = new Button();
      m_CancelButton = new Button();

      buttonPanel.SuspendLayout();
      SuspendLayout();
      // 
      // m_FileList
      // 
      m_FileList.Dock = DockStyle.Fill;
      m_FileList.FullRowSelect = true;
      m_FileList.MultiSelect = false;
      m_FileList.View = View.Details;
      m_FileList.Name = "m_FileList";
      m_FileList.Columns.Add(BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_Location.GetTranslation(), 120);
      m_FileList.Columns.Add(BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_DatabaseFile.GetTranslation(), 150);
      m_FileList.Columns.Add(BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_ModifiedDate.GetTranslation(), 150);
      m_FileList.Columns.Add(BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_Size.GetTranslation(), 80);
      // 
      // buttonPanel
      // 
      buttonPanel.Controls.Add(m_OkButton);
      buttonPanel.Controls.Add(m_DontRestoreButton);
      buttonPanel.Controls.Add(m_CancelButton);
      buttonPanel.Dock = DockStyle.Bottom;
      buttonPanel.Name = "buttonPanel";
      buttonPanel.Size = new System.Drawing.Size(550, 50);
      // 
      // m_OkButton
      // 
      m_OkButton.Location = new System.Drawing.Point(11, 5);
      m_OkButton.Name = "m_OkButton";
      m_OkButton.Size = new System.Drawing.Size(110, 40);
      m_OkButton.Text = TextsCF.Ok.GetTranslation();
      // 
      // m_DontRestoreButton
      // 
      m_DontRestoreButton.Location = new System.Drawing.Point(127, 5);
      m_DontRestoreButton.Name = "m_DontRestoreButton";
      m_DontRestoreButton.Size = new System.Drawing.Size(110, 40);
      m_DontRestoreButton.Text = BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_DontRestore.GetTranslation();
      // 
      // m_CancelButton
      // 
      m_CancelButton.Location = new System.Drawing.Point(243, 5);
      m_CancelButton.Name = "m_CancelButton";
      m_CancelButton.Size = new System.Drawing.Size(110, 40);
      m_CancelButton.Text = TextsCF.Cancel.GetTranslation();
      // 
      // DatabaseRestoreFileSelectionDialog
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      ClientSize = new System.Drawing.Size(550, 300);
      Controls.Add(m_FileList);
      Controls.Add(buttonPanel);
      Name = "DatabaseRestoreFileSelectionDialog";
      Text = BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_Title.GetTranslation();
      buttonPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    private ListView m_FileList;
    private Button m_OkButton;
    private Button m_DontRestoreButton;
    private Button m_CancelButton;
  }
}
