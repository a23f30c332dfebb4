using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Page listing the global controller's poll groups (name and interval). The root designer keeps
    /// the set fixed (no add, no remove), so the grid only edits the rows that are there.
    /// </summary>
    public class PollGroupsControl : ControllerDesignerPageControl
    {
        private IContainer components = null;
        private System.Windows.Forms.BindingSource _controllerBindingSource;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl designerViewControl1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl pollGroupsGridControl;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView pollGroupGridCellSelectionView1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn pollGroupNameGridColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn intervalGridColumn;

        public PollGroupsControl()
        {
            InitializeComponent();
        }

        public override void InitializeView(IDesignerBase rootDesigner, IComponent rootComponent)
        {
            base.InitializeView(rootDesigner, rootComponent);
            InitializeBindingSource();
        }

        protected override void AssociateDesignerViewControlsWithGridView(IDesignerBase designerBase)
        {
            designerViewControl1.InitializeDataGridView(designerBase);
        }

        private void InitializeBindingSource()
        {
            _controllerBindingSource.DataSource = GlobalController;
            _controllerBindingSource.DataMember = "PollGroups";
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
            this.components = new System.ComponentModel.Container();
            this._controllerBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.designerViewControl1 = new Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl();
            this.pollGroupsGridControl = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.pollGroupGridCellSelectionView1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.pollGroupNameGridColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.intervalGridColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this._controllerBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollGroupsGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollGroupGridCellSelectionView1)).BeginInit();
            this.SuspendLayout();
            // 
            // pollGroupGridCellSelectionView1
            // 
            this.pollGroupGridCellSelectionView1.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.pollGroupNameGridColumn,
            this.intervalGridColumn});
            this.pollGroupGridCellSelectionView1.FireSelectionDoneOnDoubleClick = false;
            this.pollGroupGridCellSelectionView1.GridControl = this.pollGroupsGridControl;
            this.pollGroupGridCellSelectionView1.Name = "pollGroupGridCellSelectionView1";
            this.pollGroupGridCellSelectionView1.OptionsDetail.EnableMasterViewMode = false;
            // 
            // pollGroupNameGridColumn
            // 
            this.pollGroupNameGridColumn.Caption = "Name";
            this.pollGroupNameGridColumn.CustomDataType = null;
            this.pollGroupNameGridColumn.FieldName = "Name";
            this.pollGroupNameGridColumn.Name = "pollGroupNameGridColumn";
            this.pollGroupNameGridColumn.Visible = true;
            // 
            // intervalGridColumn
            // 
            this.intervalGridColumn.Caption = "Interval";
            this.intervalGridColumn.CustomDataType = null;
            this.intervalGridColumn.FieldName = "Interval";
            this.intervalGridColumn.Name = "intervalGridColumn";
            this.intervalGridColumn.Visible = true;
            // 
            // pollGroupsGridControl
            // 
            this.pollGroupsGridControl.AllowAddNewRow = false;
            this.pollGroupsGridControl.AllowDeleteRow = false;
            this.pollGroupsGridControl.AllowEditRow = true;
            this.pollGroupsGridControl.AutoCommitAllRows = false;
            this.pollGroupsGridControl.DataSource = this._controllerBindingSource;
            this.pollGroupsGridControl.DesignerLoaderHost = null;
            this.pollGroupsGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pollGroupsGridControl.MainView = this.pollGroupGridCellSelectionView1;
            this.pollGroupsGridControl.Name = "pollGroupsGridControl";
            this.pollGroupsGridControl.TabIndex = 33;
            this.pollGroupsGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.pollGroupGridCellSelectionView1});
            // 
            // designerViewControl1
            // 
            this.designerViewControl1.AutoSize = true;
            this.designerViewControl1.DesignerBase = null;
            this.designerViewControl1.DesignerViewSerializationManager = null;
            this.designerViewControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.designerViewControl1.GridControl = this.pollGroupsGridControl;
            this.designerViewControl1.Name = "designerViewControl1";
            this.designerViewControl1.ShowExtraButton = false;
            this.designerViewControl1.ShowImportExportButtons = false;
            this.designerViewControl1.ShowSettingsButton = false;
            this.designerViewControl1.TabIndex = 42;
            // 
            // PollGroupsControl
            // 
            this.Controls.Add(this.pollGroupsGridControl);
            this.Controls.Add(this.designerViewControl1);
            this.Name = "PollGroupsControl";
            ((System.ComponentModel.ISupportInitialize)(this._controllerBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollGroupsGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pollGroupGridCellSelectionView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
