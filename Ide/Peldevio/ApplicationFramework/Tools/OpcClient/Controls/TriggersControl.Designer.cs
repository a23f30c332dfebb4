namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    partial class TriggersControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.triggersGridControl = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl(this.components);
            this.triggerGridCellSelectionView1 = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView();
            this.createTriggerGridColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.triggerNameGridColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            this.globallyAvailableDataSourcesObserver1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver();
            this.dataConnectionGridCombobox1 = new Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox();
            this.dataItemGridColumn = new Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn();
            ((System.ComponentModel.ISupportInitialize)(this._controllerBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.triggersGridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.triggerGridCellSelectionView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).BeginInit();
            this.SuspendLayout();
            // 
            // triggerGridCellSelectionView1
            // 
            this.triggerGridCellSelectionView1.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(93)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.triggerGridCellSelectionView1.Appearance.EvenRow.BackColor2 = System.Drawing.Color.GhostWhite;
            this.triggerGridCellSelectionView1.Appearance.EvenRow.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.triggerGridCellSelectionView1.Appearance.EvenRow.Options.UseBackColor = true;
            this.triggerGridCellSelectionView1.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(60)))), ((int)(((byte)(180)))));
            this.triggerGridCellSelectionView1.Appearance.FocusedCell.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.triggerGridCellSelectionView1.Appearance.FocusedCell.Options.UseBackColor = true;
            this.triggerGridCellSelectionView1.Appearance.FocusedCell.Options.UseForeColor = true;
            this.triggerGridCellSelectionView1.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(120)))), ((int)(((byte)(255)))));
            this.triggerGridCellSelectionView1.Appearance.FocusedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.triggerGridCellSelectionView1.Appearance.FocusedRow.Options.UseBackColor = true;
            this.triggerGridCellSelectionView1.Appearance.FocusedRow.Options.UseForeColor = true;
            this.triggerGridCellSelectionView1.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(120)))), ((int)(((byte)(255)))));
            this.triggerGridCellSelectionView1.Appearance.SelectedRow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.triggerGridCellSelectionView1.Appearance.SelectedRow.Options.UseBackColor = true;
            this.triggerGridCellSelectionView1.Appearance.SelectedRow.Options.UseForeColor = true;
            this.triggerGridCellSelectionView1.Columns.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn[] {
            this.createTriggerGridColumn,
            this.triggerNameGridColumn,
            this.dataItemGridColumn});
            this.triggerGridCellSelectionView1.FireSelectionDoneOnDoubleClick = false;
            this.triggerGridCellSelectionView1.GridControl = this.triggersGridControl;
            this.triggerGridCellSelectionView1.HorzScrollStep = 30;
            this.triggerGridCellSelectionView1.Name = "triggerGridCellSelectionView1";
            this.triggerGridCellSelectionView1.OptionsDetail.EnableMasterViewMode = false;
            // 
            // createTriggerGridColumn
            // 
            this.createTriggerGridColumn.Caption = "Anlegen";
            this.createTriggerGridColumn.CustomDataType = null;
            this.createTriggerGridColumn.FieldName = "Anlegen";
            this.createTriggerGridColumn.Name = "createTriggerGridColumn";
            this.createTriggerGridColumn.Visible = true;
            // 
            // triggerNameGridColumn
            // 
            this.triggerNameGridColumn.Caption = "Name";
            this.triggerNameGridColumn.ColumnEdit = this.dataConnectionGridCombobox1;
            this.triggerNameGridColumn.CustomDataType = null;
            this.triggerNameGridColumn.FieldName = "Name";
            this.triggerNameGridColumn.Name = "triggerNameGridColumn";
            this.triggerNameGridColumn.Visible = true;
            // 
            // dataConnectionGridCombobox1
            // 
            this.dataConnectionGridCombobox1.AutoHeight = false;
            this.dataConnectionGridCombobox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dataConnectionGridCombobox1.CloseOnLostFocus = false;
            this.dataConnectionGridCombobox1.CloseOnOuterMouseClick = false;
            this.dataConnectionGridCombobox1.DataSourcesObserver = this.globallyAvailableDataSourcesObserver1;
            this.dataConnectionGridCombobox1.Name = "dataConnectionGridCombobox1";
            this.dataConnectionGridCombobox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // dataItemGridColumn
            // 
            this.dataItemGridColumn.Caption = "DataItem";
            this.dataItemGridColumn.CustomDataType = null;
            this.dataItemGridColumn.FieldName = "DataItem";
            this.dataItemGridColumn.Name = "dataItemGridColumn";
            this.dataItemGridColumn.Visible = true;
            // 
            // triggersGridControl
            // 
            this.triggersGridControl.AllowAddNewRow = true;
            this.triggersGridControl.AllowDeleteRow = true;
            this.triggersGridControl.AllowEditRow = true;
            this.triggersGridControl.AutoCommitAllRows = false;
            this.triggersGridControl.DataSource = this._controllerBindingSource;
            this.triggersGridControl.DesignerLoaderHost = null;
            this.triggersGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.triggersGridControl.EmbeddedNavigator.Name = "";
            this.triggersGridControl.Location = new System.Drawing.Point(0, 104);
            this.triggersGridControl.MainView = this.triggerGridCellSelectionView1;
            this.triggersGridControl.Name = "triggersGridControl";
            this.triggersGridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.dataConnectionGridCombobox1});
            this.triggersGridControl.Size = new System.Drawing.Size(196, 208);
            this.triggersGridControl.TabIndex = 33;
            this.triggersGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.triggerGridCellSelectionView1});
            // 
            // designerViewControl1
            // 
            this.designerViewControl1.AutoSize = true;
            this.designerViewControl1.DesignerBase = null;
            this.designerViewControl1.DesignerViewSerializationManager = null;
            this.designerViewControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.designerViewControl1.GridControl = this.triggersGridControl;
            this.designerViewControl1.Location = new System.Drawing.Point(0, 0);
            this.designerViewControl1.Name = "designerViewControl1";
            this.designerViewControl1.ShowExtraButton = false;
            this.designerViewControl1.ShowImportExportButtons = false;
            this.designerViewControl1.ShowSettingsButton = false;
            this.designerViewControl1.Size = new System.Drawing.Size(196, 104);
            this.designerViewControl1.TabIndex = 42;
            // 
            // TriggersControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.triggersGridControl);
            this.Controls.Add(this.designerViewControl1);
            this.Name = "TriggersControl";
            this.Size = new System.Drawing.Size(196, 312);
            ((System.ComponentModel.ISupportInitialize)(this._controllerBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.triggersGridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.triggerGridCellSelectionView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataConnectionGridCombobox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.BindingSource _controllerBindingSource;
        private Peldevio.ApplicationFramework.Controls.Designer.DesignerViewControl designerViewControl1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridControl triggersGridControl;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridCellSelectionView triggerGridCellSelectionView1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn createTriggerGridColumn;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn triggerNameGridColumn;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DataSourcesObservers.GloballyAvailableDataSourcesObserver globallyAvailableDataSourcesObserver1;
        private Peldevio.ApplicationFramework.Controls.DataItemBrowseControl.DevExpress.DataConnectionGridCombobox dataConnectionGridCombobox1;
        private Peldevio.ApplicationFramework.Controls.Grid.PeldevioGridColumn dataItemGridColumn;
    }
}
