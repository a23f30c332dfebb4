using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Alarm
{
  partial class AlarmEventFilterViewerControl
  {
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmEventFilterViewerControl));
            this.gridControl = new DevExpress.XtraGrid.GridControl();
            this.alarmEventFilterGroupBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCustomText = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rIEAlarmViewerVisibility = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colDisplayInAlarmViewer = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rIEACKNeed = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colACKNeed = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rIEShowOnStandbyPages = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colShowOnStandbyPages = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rIELogOnOff = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colLogOnOff = new DevExpress.XtraGrid.Columns.GridColumn();
            this.rIERemoteEnabled = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmEventFilterGroupBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEAlarmViewerVisibility)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEACKNeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEShowOnStandbyPages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIELogOnOff)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIERemoteEnabled)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl
            // 
            resources.ApplyResources(this.gridControl, "gridControl");
            this.gridControl.DataSource = this.alarmEventFilterGroupBindingSource;
            this.gridControl.EmbeddedNavigator.Name = "";
            this.gridControl.LookAndFeel.SkinName = "DevExpress Style";
            this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.gridControl.MainView = this.gridView;
            this.gridControl.Name = "gridControl";
            this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.rIEAlarmViewerVisibility,
            this.rIEACKNeed,
            this.rIEShowOnStandbyPages,
            this.rIELogOnOff,
            this.rIERemoteEnabled});
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.gridView.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.gridView.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal;
            this.gridView.Appearance.EvenRow.Options.UseBackColor = true;
            this.gridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(93)))), ((int)(((byte)(94)))));
            this.gridView.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(139)))), ((int)(((byte)(95)))), ((int)(((byte)(96)))));
            this.gridView.Appearance.FocusedCell.Options.UseBackColor = true;
            this.gridView.Appearance.FocusedCell.Options.UseForeColor = true;
            this.gridView.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gridView.Appearance.HeaderPanel.ForeColor = System.Drawing.Color.Black;
            this.gridView.Appearance.HeaderPanel.Options.UseForeColor = true;
            this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colName,
            this.colCustomText,
            this.colDisplayInAlarmViewer,
            this.colACKNeed,
            this.colShowOnStandbyPages,
            this.colLogOnOff});
            this.gridView.GridControl = this.gridControl;
            this.gridView.Name = "gridView";
            this.gridView.OptionsView.ShowGroupPanel = false;
            // 
            // colName
            // 
            this.colName.FieldName = "Name";
            this.colName.Name = "colName";
            resources.ApplyResources(this.colName, "colName");
            this.colName.OptionsColumn.AllowEdit = false;
            // 
            // colCustomText
            // 
            this.colCustomText.ColumnEdit = this.rIEAlarmViewerVisibility;
            this.colCustomText.FieldName = "ShowNormalAlarms";
            this.colCustomText.Name = "colCustomText";
            resources.ApplyResources(this.colCustomText, "colCustomText");
            // 
            // rIEAlarmViewerVisibility
            // 
            resources.ApplyResources(this.rIEAlarmViewerVisibility, "rIEAlarmViewerVisibility");
            this.rIEAlarmViewerVisibility.Name = "rIEAlarmViewerVisibility";
            // 
            // colDisplayInAlarmViewer
            // 
            this.colDisplayInAlarmViewer.ColumnEdit = this.rIEACKNeed;
            this.colDisplayInAlarmViewer.FieldName = "ShowActiveAlarms";
            this.colDisplayInAlarmViewer.Name = "colDisplayInAlarmViewer";
            resources.ApplyResources(this.colDisplayInAlarmViewer, "colDisplayInAlarmViewer");
            // 
            // rIEACKNeed
            // 
            resources.ApplyResources(this.rIEACKNeed, "rIEACKNeed");
            this.rIEACKNeed.Name = "rIEACKNeed";
            // 
            // colACKNeed
            // 
            this.colACKNeed.ColumnEdit = this.rIEShowOnStandbyPages;
            this.colACKNeed.FieldName = "ShowInactiveAlarms";
            this.colACKNeed.Name = "colACKNeed";
            resources.ApplyResources(this.colACKNeed, "colACKNeed");
            // 
            // rIEShowOnStandbyPages
            // 
            resources.ApplyResources(this.rIEShowOnStandbyPages, "rIEShowOnStandbyPages");
            this.rIEShowOnStandbyPages.Name = "rIEShowOnStandbyPages";
            // 
            // colShowOnStandbyPages
            // 
            this.colShowOnStandbyPages.ColumnEdit = this.rIELogOnOff;
            this.colShowOnStandbyPages.FieldName = "ShowAcknowledgedAlarms";
            this.colShowOnStandbyPages.Name = "colShowOnStandbyPages";
            resources.ApplyResources(this.colShowOnStandbyPages, "colShowOnStandbyPages");
            // 
            // rIELogOnOff
            // 
            resources.ApplyResources(this.rIELogOnOff, "rIELogOnOff");
            this.rIELogOnOff.Name = "rIELogOnOff";
            // 
            // colLogOnOff
            // 
            this.colLogOnOff.ColumnEdit = this.rIERemoteEnabled;
            this.colLogOnOff.FieldName = "Enabled";
            this.colLogOnOff.Name = "colLogOnOff";
            resources.ApplyResources(this.colLogOnOff, "colLogOnOff");
            // 
            // rIERemoteEnabled
            // 
            resources.ApplyResources(this.rIERemoteEnabled, "rIERemoteEnabled");
            this.rIERemoteEnabled.Name = "rIERemoteEnabled";
            // 
            // AlarmEventFilterViewerControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl);
            this.Name = "AlarmEventFilterViewerControl";
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.alarmEventFilterGroupBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEAlarmViewerVisibility)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEACKNeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIEShowOnStandbyPages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIELogOnOff)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rIERemoteEnabled)).EndInit();
            this.ResumeLayout(false);

    }

    #endregion 

    #region private variables
    private IAlarmEventFilter alarmEventFilter = null;
    private readonly BindingList<IAlarmEventFilterGroup> alarmEventFilterGroups;
    private IAlarmViewerGUI alarmViewer = null;
    private bool isAppliedPressed = false;
    private IContainer components;
    private GridControl gridControl;
    private GridView gridView;
    private DevExpress.XtraGrid.Columns.GridColumn colName;
    private DevExpress.XtraGrid.Columns.GridColumn colCustomText;
    private RepositoryItemCheckEdit rIEAlarmViewerVisibility;
    private DevExpress.XtraGrid.Columns.GridColumn colDisplayInAlarmViewer;
    private RepositoryItemCheckEdit rIEACKNeed;
    private DevExpress.XtraGrid.Columns.GridColumn colACKNeed;
    private RepositoryItemCheckEdit rIEShowOnStandbyPages;
    private DevExpress.XtraGrid.Columns.GridColumn colShowOnStandbyPages;
    private RepositoryItemCheckEdit rIELogOnOff;
    private DevExpress.XtraGrid.Columns.GridColumn colLogOnOff;
    private RepositoryItemCheckEdit rIERemoteEnabled;
    private BindingSource alarmEventFilterGroupBindingSource;
    #endregion
  }
}
