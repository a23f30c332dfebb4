/*
 * Shows a modal choice between the main and non-volatile databases to restore, driven by a
 * BackupPaths model. The constructor builds the controls, binds each selection control to one of
 * the model's restore targets and listens for their view updates. The OK button stays enabled only
 * while at least one target has a restore pending, and the buttons close the dialog with OK or
 * Cancel as its result.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Database
{
  /// <summary>
  /// This dialog is used to select the database to restore. It holds a control for both the main database and 
  /// the non-volatile database.
  /// </summary>
  public sealed class DatabaseRestoreSelectionDialog : Form
  {
    private BackupPaths mModel;

    internal DatabaseRestoreSelectionDialog(BackupPaths model)
    {
      MinimizeBox = false;
      MaximizeBox = false;
      this.MakeActiveWindowOwner();
      InitializeComponent();

      // Must follow InitializeComponent, because the Model setter writes into the selection
      // controls created there.
      Model = model;
      BackupPaths.CenterFormOnScreen(this);
      m_OkButton.Click += OnOkClicked;
      m_CancelButton.Click += OnCancelClicked;

      // Set through reflection, so the null-conditional call skips the assignment when no such
      // property is found.
      var showInTaskbarProperty = GetType().GetProperty("ShowInTaskbar");
      showInTaskbarProperty?.SetValue(this, false);

      // Sets the initial OK state, since no ViewUpdated event has fired yet.
      UpdateOkButtonStatus();
    }

    private BackupPaths Model
    {
      get => mModel;
      set
      {
        mModel = value;
        m_MainDatabasePanel.Selection = mModel.MainTarget;
        m_VolatiledDatabasePanel.Selection = mModel.NonVolatileTarget;
        m_MainDatabasePanel.ViewUpdated += OnViewUpdated;
        m_VolatiledDatabasePanel.ViewUpdated += OnViewUpdated;
      }
    }


    private void OnViewUpdated(
      object sender,
      EventArgs e
    )
    {
      UpdateOkButtonStatus();
    }

    private void UpdateOkButtonStatus()
    {
      m_OkButton.Enabled = m_MainDatabasePanel.Selection.IsRestorePending || m_VolatiledDatabasePanel.Selection.IsRestorePending;
    }

    private void OnOkClicked(
      object sender,
      EventArgs e
    )
    {
      DialogResult = DialogResult.OK;
      Close();
    }

    private void OnCancelClicked(
      object sender,
      EventArgs e
    )
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    protected override void Dispose(
      bool disposing
    )
    {
      if (disposing) {
        components?.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out the dialog; the container holding the main database control starts hidden, so only
    /// the non-volatile control and the buttons show.
    /// </summary>
    private void InitializeComponent()
    {
      var volatilePanel = new Panel();
      var mainContainerPanel = new Panel();
      var buttonContainerPanel = m_FormPanel = new Panel();
      m_OkButton = new Button();
      var buttonPanel = new Panel();
      m_CancelButton = new Button();
      m_VolatiledDatabasePanel = new DatabaseRestoreSelectionControl();
      m_MainDatabasePanel = new DatabaseRestoreSelectionControl();

      volatilePanel.SuspendLayout();
      mainContainerPanel.SuspendLayout();
      buttonContainerPanel.SuspendLayout();
      buttonPanel.SuspendLayout();
      SuspendLayout();
      // 
      // volatilePanel
      // 
      volatilePanel.Controls.Add(m_VolatiledDatabasePanel);
      volatilePanel.Dock = DockStyle.Top;
      volatilePanel.Location = new System.Drawing.Point(0, 108);
      volatilePanel.Name = "volatilePanel";
      volatilePanel.Size = new System.Drawing.Size(453, 54);
      // 
      // m_VolatiledDatabasePanel
      // 
      m_VolatiledDatabasePanel.Dock = DockStyle.Fill;
      m_VolatiledDatabasePanel.Location = new System.Drawing.Point(0, 0);
      m_VolatiledDatabasePanel.Name = "m_VolatiledDatabasePanel";
      m_VolatiledDatabasePanel.Size = new System.Drawing.Size(453, 54);
      m_VolatiledDatabasePanel.TabIndex = 1;
      // 
      // panel3
      // 
      mainContainerPanel.Controls.Add(m_MainDatabasePanel);
      mainContainerPanel.Dock = DockStyle.Top;
      mainContainerPanel.Location = new System.Drawing.Point(0, 0);
      mainContainerPanel.Name = "panel3";
      mainContainerPanel.Size = new System.Drawing.Size(453, 54);
      mainContainerPanel.Visible = false;
      // 
      // m_MainDatabasePanel
      // 
      m_MainDatabasePanel.Dock = DockStyle.Fill;
      m_MainDatabasePanel.Location = new System.Drawing.Point(0, 0);
      m_MainDatabasePanel.Name = "m_MainDatabasePanel";
      m_MainDatabasePanel.Size = new System.Drawing.Size(453, 54);
      m_MainDatabasePanel.TabIndex = 0;
      // 
      // buttonContainerPanel
      // 
      buttonContainerPanel.Controls.Add(buttonPanel);
      buttonContainerPanel.Dock = DockStyle.Bottom;
      buttonContainerPanel.Location = new System.Drawing.Point(0, 176);
      buttonContainerPanel.Name = "m_FormPanel";
      buttonContainerPanel.Size = new System.Drawing.Size(453, 50);
      // 
      // m_OkButton
      // 
      m_OkButton.Location = new System.Drawing.Point(11, 5);
      m_OkButton.Name = "m_OkButton";
      m_OkButton.Size = new System.Drawing.Size(110, 40);
      m_OkButton.TabIndex = 12;
      m_OkButton.Text = TextsCF.Ok.GetTranslation();
      // 
      // buttonPanel
      // 
      buttonPanel.Controls.Add(m_OkButton);
      buttonPanel.Controls.Add(m_CancelButton);
      buttonPanel.Dock = DockStyle.Right;
      buttonPanel.Location = new System.Drawing.Point(212, 0);
      buttonPanel.Name = "panel4";
      buttonPanel.Size = new System.Drawing.Size(241, 50);
      // 
      // m_CancelButton
      // 
      m_CancelButton.Location = new System.Drawing.Point(127, 5);
      m_CancelButton.Name = "m_CancelButton";
      m_CancelButton.Size = new System.Drawing.Size(110, 40);
      m_CancelButton.TabIndex = 11;
      m_CancelButton.Text = TextsCF.Cancel.GetTranslation();
      // 
      // DatabaseRestoreSelectionDialog
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      AutoScroll = true;
      ClientSize = new System.Drawing.Size(550, 226);
      Controls.Add(buttonContainerPanel);
      Controls.Add(volatilePanel);
      Controls.Add(mainContainerPanel);
      Name = "DatabaseRestoreSelectionDialog";
      Text = BackupDatabasesResources.DatabaseRestoreSelectionDialog_SelectDatabasesToRestore.GetTranslation();
      mainContainerPanel.ResumeLayout(false);
      volatilePanel.ResumeLayout(false);
      buttonContainerPanel.ResumeLayout(false);
      buttonPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    #region Windows Forms-Designer

    private IContainer components = null;
    private Panel m_FormPanel;
    private Button m_OkButton;
    private Button m_CancelButton;
    private DatabaseRestoreSelectionControl m_VolatiledDatabasePanel;
    private DatabaseRestoreSelectionControl m_MainDatabasePanel;

    #endregion
  }
}
